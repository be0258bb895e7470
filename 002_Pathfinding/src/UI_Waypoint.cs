/*
 * Builds the waypoint travel window. Open chooses an act filter, instantiates the waypoint prefab
 * under m_WaypointParent, hands it the filter, and fills its entry anchor with one
 * UI_WaypointEntry for each waypoint from GameManager.GetWaypointList. The filter is shared
 * through the prefab's Category, which the filter tabs change. While in UI_MAIN with the WAYPOINT
 * mode, Update notices such a change and rebuilds the entries. Close destroys the instantiated
 * children, hides the canvas group and removes the entries. Open has to run before Update reaches
 * the WAYPOINT mode, because Update reads the object that Open creates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ウェイポイントのUI
/// </summary>
public class UI_Waypoint : MonoBehaviour
{
    GameManager GameManager;
    UIManager UIManager;
    MapManager MapManager;

    /// <summary>
    /// The prefab instance created by Open; Update reads its Category every frame.
    /// </summary>
    GameObject m_WaypointObj;
    [SerializeField] GameObject m_WaypointParent;   // Waypointのプレハブを出生させる先の親
    [SerializeField] GameObject m_WaypointPrefab;   // Waypointのプレハブ
    /// <summary>
    /// Taken from the prefab instance in Open; DestroyEntry does nothing while it is null.
    /// </summary>
    GameObject m_EntryParent;                       // エントリーの親
    [SerializeField] GameObject m_EntryPrefab;      // エントリーのプレハブ

    /// <summary>
    /// Kept across openings; its value matters in Open only when the current map has no act.
    /// </summary>
    Common.DEFINE.MAP_ACT_CATEGORY m_ActFilter = Common.DEFINE.MAP_ACT_CATEGORY.NONE;     // 表示の際の起点となるアクトのカテゴリ

    void Start()
    {
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        MapManager = SingletonMonoBehaviour<MapManager>.Instance;

        // コンポーネントの設定
        Close();
    }

    void Update()
    {
        if (GameManager.GetGameStep() != Common.DEFINE.GAME_STEP.UI_MAIN)
        {
            return;
        }

        if (UIManager.UIMode != Common.DEFINE.UI_MODE.WAYPOINT)
        {
            return;
        }

        // The filter tabs write Category, so a difference here means another act was picked.
        UI_WaypointPrefab wp = m_WaypointObj.GetComponent<UI_WaypointPrefab>();
        if (m_ActFilter != wp.Category)
        {
            // 更新
            m_ActFilter = wp.Category;

            // エントリーの再配置
            StopAllCoroutines(); // 前回のエントリー生成を中断
            // Old entries are removed before the new coroutine starts so the two lists never mix;
            // the StopAllCoroutines call above ends any unfinished CreateEntry on this component.
            DestroyEntry(); // 古いエントリーは破棄
            StartCoroutine(CreateEntry());  // 新しいエントリーを出生
        }
    }

    /// <summary>
    /// UIの表示
    /// </summary>
    public void Open()
    {
        // Without both serialized references, the window does not open at all.
        if (m_WaypointParent == null || m_WaypointPrefab == null)
        {
            return;
        }

        //----------------------------------
        // 今回の起点となるマップのアクトに該当するカテゴリが判定できる場合は今いるマップからアクトのカテゴリを取る
        Common.DEFINE.MAP_ACT_CATEGORY act_category = MapManager.GetActCategory();

        // When the current map belongs to ACT1 through ACT4, the filter follows that map.
        switch (act_category)
        {
            case Common.DEFINE.MAP_ACT_CATEGORY.ACT1:
                {
                    m_ActFilter = Common.DEFINE.MAP_ACT_CATEGORY.ACT1;
                }
                break;
            case Common.DEFINE.MAP_ACT_CATEGORY.ACT2:
                {
                    m_ActFilter = Common.DEFINE.MAP_ACT_CATEGORY.ACT2;
                }
                break;
            case Common.DEFINE.MAP_ACT_CATEGORY.ACT3:
                {
                    m_ActFilter = Common.DEFINE.MAP_ACT_CATEGORY.ACT3;
                }
                break;
            case Common.DEFINE.MAP_ACT_CATEGORY.ACT4:
                {
                    m_ActFilter = Common.DEFINE.MAP_ACT_CATEGORY.ACT4;
                }
                break;
            // Otherwise, a filter chosen earlier is kept unchanged.
            default:
                {
                    // フィルタ未設定の場合はウェイポイントリストの終端のマップからアクトのカテゴリを決める
                    if(m_ActFilter == Common.DEFINE.MAP_ACT_CATEGORY.NONE)
                    {
                        // Only an unset filter falls back to the act of the last saved waypoint;
                        // for example, with 3 saved waypoints, index 2 is used, and an empty list
                        // gives ACT1.
                        int targetWaypointEndIdx = GameManager.SavedWaypointList.Count - 1;

                        if (targetWaypointEndIdx >= 0)
                        {
                            Common.SavedMap map = GameManager.SavedWaypointList[targetWaypointEndIdx];
                            m_ActFilter = MapManager.GetActCategory(map.map_id);
                        }
                        else
                        {
                            m_ActFilter = Common.DEFINE.MAP_ACT_CATEGORY.ACT1; // 初期キャラのスポーン地点になるアクト１を設定
                        }
                    }
                }
                break;
        }

        // プレハブからゲームオブジェクトを生成
        m_WaypointObj = Instantiate(m_WaypointPrefab, m_WaypointParent.transform);

        // WaypointPrefabにフィルタリングに用いるアクトのタイプを渡す
        UI_WaypointPrefab wp = m_WaypointObj.GetComponent<UI_WaypointPrefab>();
        // Set before the entries are built so that Update sees matching values and does not
        // rebuild at once.
        wp.Category = m_ActFilter;

        // 生成したプレハブからエントリーの親を取得しておく
        m_EntryParent = wp.GetEntryParent();

        // エントリーの生成
        StartCoroutine(CreateEntry());

        // 表示
        CanvasGroup canvasGroup = this.GetComponent<CanvasGroup>();
        // Shown only after the entry coroutine has been started.
        canvasGroup.alpha = 1.0f;
        canvasGroup.blocksRaycasts = true;
    }
    
    /// <summary>
    /// UIの非表示
    /// </summary>
    public void Close()
    {
        //----------------------------------
        // Prefabで配置した親以下に存在するゲームオブジェクトを破棄
        if(m_WaypointParent != null)
        {
            // Children are found by the parent's name through GameManager; the parent itself can
            // be in the result, so it is skipped.
            GameObject[] childObjects = GameManager.GetChildrenObj(m_WaypointParent.name);
            foreach (var child in childObjects)
            {
                if (child == m_WaypointParent)  // 自身は破棄しない
                {
                    continue;
                }

                // Also removes the prefab instance, and with it the entry anchor.
                Destroy(child);
            }
        }

        // 非表示
        CanvasGroup canvasGroup = this.GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0.0f;
        canvasGroup.blocksRaycasts = false;

        // エントリーの全消去
        DestroyEntry();
    }

    /// <summary>
    /// ウェイポイントのエントリーの生成
    /// </summary>
    IEnumerator CreateEntry()
    {
        // 表示するウェイポイントのリスト
        var waypointList = GameManager.GetWaypointList(m_ActFilter);

        // ウェイポイントのリスト数だけエントリーを配置する
        foreach (var map in waypointList)
        {
            // プレハブからエントリーのゲームオブジェクトを生成
            GameObject entryObj = Instantiate(m_EntryPrefab, m_EntryParent.transform);
            // The entry must be active for its Start to run, because its SetData waits for Start.
            entryObj.SetActive(true);

            // データを渡す
            UI_WaypointEntry entry = entryObj.GetComponent<UI_WaypointEntry>();
            // Each entry is filled before the next one is created, so the list grows over several
            // frames.
            yield return StartCoroutine(entry.SetData(map));
        }
    }

    /// <summary>
    /// ウェイポイントのエントリーの全消去
    /// </summary>
    void DestroyEntry()
    {
        // Null before the first Open.
        if (m_EntryParent != null)
        {
            // 配置したエントリー
            UI_WaypointEntry[] entrys = m_EntryParent.GetComponentsInChildren<UI_WaypointEntry>();
            foreach (UI_WaypointEntry entry in entrys)
            {
                Destroy(entry.gameObject);
            }
        }
    }
}
