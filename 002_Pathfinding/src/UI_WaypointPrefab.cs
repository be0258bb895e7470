/*
 * Holds the shared state of one waypoint window: the selected act Category, written by UI_Waypoint
 * and the filter tabs, and the anchor under which entries are created.
 */
using UnityEngine;

/// <summary>
/// ウェイポイントのプレハブ設定
/// </summary>
public class UI_WaypointPrefab : MonoBehaviour
{
    Common.DEFINE.MAP_ACT_CATEGORY m_Category;
    public Common.DEFINE.MAP_ACT_CATEGORY Category
    {
        get { return m_Category; }
        set { m_Category = value; }
    }

    [SerializeField] GameObject m_EntryParent;  // エントリーを配置する親アンカー

    void Start()
    {
    }

    void Update()
    {
    }

    public GameObject GetEntryParent()
    {
        return m_EntryParent;
    }
}
