/*
 * One act tab of the waypoint window. It mirrors the shared Category of a UI_WaypointPrefab:
 * Update redraws the tab when that category changes, and OnClick writes the tab's own m_Category
 * there, which UI_Waypoint then uses to rebuild its entries. Drawing shows the tab only if some
 * waypoint listed for its act maps to an act category other than NONE. The selected tab is
 * highlighted and its button disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_WaypointFilterTab : MonoBehaviour
{
    GameManager GameManager;
    MapManager MapManager;

    /// <summary>
    /// The prefab category last seen; it starts at the enum default, and Start draws with that
    /// value.
    /// </summary>
    Common.DEFINE.MAP_ACT_CATEGORY m_ParentCategory;

    [SerializeField] UI_WaypointPrefab m_WaypointPrefab;     // WaypointPrefabのスクリプト
    [SerializeField] Common.DEFINE.MAP_ACT_CATEGORY m_Category;     // アクトのカテゴリ
    [SerializeField] Button m_Button;   // ボタン
    [SerializeField] Image m_Tab;       // タブの画像
    [SerializeField] Text m_Text;       // テキスト

    readonly Color32 COLOR_TAB_NORMAL = new Color32(255, 255, 255, 192);
    readonly Color32 COLOR_TAB_ACTIVE = new Color32(255, 255, 255, 255);
    readonly Color32 COLOR_FONT_NORMAL = new Color32(255, 255, 255, 255);
    readonly Color32 COLOR_FONT_ACTIVE = new Color32(255, 255, 128, 255);

    // Start is called before the first frame update
    void Start()
    {
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        MapManager = SingletonMonoBehaviour<MapManager>.Instance;

        Update_Draw();
    }

    // Update is called once per frame
    void Update()
    {
        Common.DEFINE.MAP_ACT_CATEGORY cate = m_WaypointPrefab.Category;
        // A category change affects every tab's highlight, so each tab redraws itself.
        if (m_ParentCategory != cate)
        {
            m_ParentCategory = cate;
            Update_Draw();
        }
    }

    void Update_Draw()
    {
        // 自身のカテゴリに該当するアクトに到達してるマップがあるかを調べる
        int endCount = 0;
        // Example: two waypoints listed for this act, one of them mapping to NONE, give a count of
        // 1, so the tab is shown.
        var entrys = GameManager.GetWaypointList(m_Category);
        foreach (Common.SavedMap entry in entrys)
        {
            var act_cate = MapManager.GetActCategory(entry.map_id);
            if(act_cate != Common.DEFINE.MAP_ACT_CATEGORY.NONE)
            {
                endCount++;
            }
        }

        // カウントが1以上ならタブを表示
        if(endCount > 0) 
        {
            m_Button.gameObject.SetActive(true);
            m_Tab.gameObject.SetActive(true);
            m_Text.gameObject.SetActive(true);
        }
        else    // カウントが0以下ならタブを非表示
        {
            m_Button.gameObject.SetActive(false);
            m_Tab.gameObject.SetActive(false);
            m_Text.gameObject.SetActive(false);
        }

        // 選択されているフィルタタブはボタンを無効化し、色を変更
        if(m_ParentCategory == m_Category)
        {
            // The selected tab cannot be clicked again.
            m_Button.interactable = false;
            m_Tab.color = COLOR_TAB_ACTIVE;
            m_Text.color = COLOR_FONT_ACTIVE;
        }
        else
        {
            m_Button.interactable = true;
            m_Tab.color = COLOR_TAB_NORMAL;
            m_Text.color = COLOR_FONT_NORMAL;
        }
    }

    public void OnClick()
    {
        // Only writes the shared category; the redraw happens in each tab's Update and the entry
        // rebuild in UI_Waypoint.Update.
        m_WaypointPrefab.Category = m_Category;
    }
}
