/*
 * Drives one filter tab button for either the inventory or the storage list, chosen by m_Type.
 * Clicking writes this tab's category into the matching UIManager filter. Every tab polls that
 * filter each frame and redraws its tab, icon and text colours when its cached active state no
 * longer matches. One click therefore updates the clicked tab and all of its sibling tabs without
 * any callbacks between them.
 */
using UnityEngine;
using UnityEngine.UI;
using static Common.DEFINE;

public class UI_ItemFilterTab : MonoBehaviour
{
    private UIManager UIManager;
    private AudioManager AudioManager;

    /// <summary>
    /// Caches the state drawn last, so Update only redraws when the filter match changes.
    /// </summary>
    private bool m_IsActive;

    /* ui parameter */
    #region

    [SerializeField] TYPE m_Type;
    /// <summary>
    /// The category this tab selects; the tab is highlighted while the UIManager filter equals it.
    /// </summary>
    [SerializeField] ITEM_CATEGORY m_Filter;

    /// <summary>
    /// Tab, icon and text are optional, and Update_Draw skips any that are left unassigned.
    /// </summary>
    [SerializeField] Image m_Tab = null;
    [SerializeField] Image m_Icon = null;
    [SerializeField] Text m_Text = null;

    #endregion

    /* private parameter */
    #region

    private readonly Color32 COLOR_TAB_NORMAL = new Color32(255, 255, 255, 160);
    private readonly Color32 COLOR_TAB_ACTIVE = new Color32(255, 255, 255, 255);

    private readonly Color32 COLOR_ICON_NORMAL = new Color32(128, 128, 128, 255);
    private readonly Color32 COLOR_ICON_ACTIVE = new Color32(255, 255, 255, 255);

    #endregion

    private void Start()
    {
        UIManager = UIManager.Instance;
        AudioManager = AudioManager.Instance;
        Update_Draw();
    }

    private void Update()
    {
        // 매프레임 필터 변경을 확인하되, 표시 상태가 달라졌을 때만 업데이트를 한다.
        // 필터 변경 콜백에서 처리시킬 수도 있긴 한데, 뒤에 요소들에 영향을 주면서
        // 처리 순서 문제가 까다로워져서, Update에서 비효율이 쌓이지 않도록, 이 처리를 함.

        switch (m_Type)
        {
            case TYPE.INVENTORY:
                {
                    // Two checks cover both changes: this tab becoming selected, or another tab
                    // taking the selection away.
                    if (m_Filter == UIManager.InventoryFilter && m_IsActive == false) Update_Draw();
                    if (m_Filter != UIManager.InventoryFilter && m_IsActive == true) Update_Draw();
                }
                break;

            case TYPE.STORAGE:
                {
                    if (m_Filter == UIManager.StorageFilter && m_IsActive == false) Update_Draw();
                    if (m_Filter != UIManager.StorageFilter && m_IsActive == true) Update_Draw();
                }
                break;
        }
    }

    /// <summary>
    /// Recomputes m_IsActive from the current filter before colouring, so the cache always matches
    /// what is drawn.
    /// </summary>
    private void Update_Draw()
    {
        // 인벤토리 또는 창고.
        switch (m_Type)
        {
            case TYPE.INVENTORY:
                {
                    // 인벤토리에 지정되어있는 필터와 지금 인덱스의 필터가 동일하다 -> 활성 표시 상태.
                    if (m_Filter == UIManager.InventoryFilter) m_IsActive = true;
                    else m_IsActive = false;
                }
                break;

            case TYPE.STORAGE:
                {
                    // 창고에 지정되어있는 필터와 지금 인덱스의 필터가 동일하다 -> 활성 표시 상태.
                    if (m_Filter == UIManager.StorageFilter) m_IsActive = true;
                    else m_IsActive = false;
                }
                break;
        }

        if (m_IsActive == true)
        {
            if (m_Tab != null) m_Tab.color = COLOR_TAB_ACTIVE;
            if (m_Icon != null) m_Icon.color = COLOR_ICON_ACTIVE;
            if (m_Text != null) m_Text.color = COLOR_ICON_ACTIVE;
        }
        else
        {
            if (m_Tab != null) m_Tab.color = COLOR_TAB_NORMAL;
            if (m_Icon != null) m_Icon.color = COLOR_ICON_NORMAL;
            if (m_Text != null) m_Text.color = COLOR_ICON_NORMAL;
        }
    }

    public void OnClick()
    {
        // Only the filter value is changed here; the highlight follows on the next Update of each
        // tab.
        AudioManager.PlaySE("SE0020", 0.0f);

        // 인벤토리 또는 창고.
        switch (m_Type)
        {
            case TYPE.INVENTORY:
                UIManager.InventoryFilter = m_Filter;
                break;

            case TYPE.STORAGE:
                UIManager.StorageFilter = m_Filter;
                break;
        }
    }

    /// <summary>
    /// INVENTORY is 0, so a tab serialized without a chosen type acts on the inventory filter.
    /// </summary>
    private enum TYPE
    {
        INVENTORY = 0,
        STORAGE,
    }
}
