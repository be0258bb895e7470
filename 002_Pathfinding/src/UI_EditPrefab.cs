/*
 * Builds the entry list for the edit screen: either one row per editable affix of the item being
 * edited, or three material-conversion rows. Update polls UIManager each frame for the edit type
 * and the edited item and calls Update_Draw when either differs from its cached copy. Update_Draw
 * stops any build in progress, destroys the existing rows and starts CreateEntry, which
 * instantiates rows under m_EntryParent one at a time and waits for each row's SetData before
 * making the next.
 */
using Common;
using static Common.DEFINE;
using System.Collections;
using UnityEngine;

public class UI_EditPrefab : MonoBehaviour
{
    private GameManager GameManager;
    private UIManager UIManager;
    private ItemManager ItemManager;

    /// <summary>
    /// Update_Draw clears this after StopAllCoroutines, because a stopped CreateEntry never reaches
    /// its own reset.
    /// </summary>
    private bool m_IsRunningCreateEntry;                        // CreateEntry実行中か
    private ItemState m_EditItemState;
    private UI_AFFIX_EDIT_TYPE m_EditType;
    [SerializeField] private GameObject m_EntryParent;
    [SerializeField] private GameObject m_AffixEntryPrefab;
    [SerializeField] private GameObject m_MaterialEntryPrefab;
    [SerializeField] private GameObject m_EditItem;

    void Start()
    {
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        ItemManager = SingletonMonoBehaviour<ItemManager>.Instance;

        // The item is cached before the first draw, so the item check in Update does not fire
        // again for the same item.
        m_EditItemState = UIManager.EditItemState;
        Update_Draw();
    }
    void Update()
    {
        bool isExec = false;
        if(m_EditType != UIManager.EditAffixType)
        {
            m_EditType = UIManager.EditAffixType;
            isExec = true;
        }

        // Items are compared with ItemManager.IsSameItems; both checks run every frame, so a type
        // change and an item change in the same frame still cause only one redraw.
        if (!ItemManager.IsSameItems(m_EditItemState, UIManager.EditItemState))
        {
            m_EditItemState = UIManager.EditItemState;
            isExec = true;
        }

        if(isExec)
            Update_Draw();
    }

    private void Update_Draw()
    {
        // Any build still running is stopped, then old entries are destroyed before new ones are
        // built.
        StopAllCoroutines();
        m_IsRunningCreateEntry = false;
        DestroyEntry();

        // Only AFFIX and MATERIAL change the edited-item display; any other type leaves it as it
        // was.
        switch (m_EditType)
        {
            case UI_AFFIX_EDIT_TYPE.AFFIX:
                m_EditItem.SetActive(true);
                break;

            case UI_AFFIX_EDIT_TYPE.MATERIAL:
                m_EditItem.SetActive(false);
                break;
        }
        StartCoroutine(CreateEntry());
    }

    private IEnumerator CreateEntry()
    {
        // この関数が起動中なら二重起動しないように外に出す
        if (m_IsRunningCreateEntry == true)
        {
            yield break;
        }

        m_IsRunningCreateEntry = true;

        switch (m_EditType)
        {
            case UI_AFFIX_EDIT_TYPE.AFFIX:

                // アイテムデータ
                ItemState itemState = UIManager.EditItemState;

                // 不正なアイテムIDの場合
                if (itemState.item_id == -1)
                {
                    m_IsRunningCreateEntry = false;
                    yield break;
                }

                // シフトできるアフィクスがない場合
                if (ItemManager.GetEditableAffixCount(itemState) < 1)
                {
                    m_IsRunningCreateEntry = false;
                    yield break;
                }

                // Each row gets the affix's index in affixList, not a count of editable affixes,
                // so it keeps the position of its affix in the item.
                for (int i = 0; i < itemState.affixList.Count; i++)
                {
                    Affix affix = itemState.affixList[i];
                    if (ItemManager.IsEditableAffix(affix, itemState.highGrade_id))
                    {
                        GameObject obj = Instantiate(m_AffixEntryPrefab, m_EntryParent.transform);
                        UI_EditAffixEntry entry = obj.GetComponent<UI_EditAffixEntry>();
                        // Waiting on each SetData builds the rows strictly in order, one after
                        // another.
                        yield return StartCoroutine(entry.SetData(i, affix));
                    }
                }

                break;

            case UI_AFFIX_EDIT_TYPE.MATERIAL:

                // Rarities 1 to 3 are cast from int, giving rows in enum order; each row's SetData
                // starts before that row's Start has run and waits inside for it.
                for (int i = 1; i <= 3; i++)
                {
                    ITEM_RARITY rarity = (ITEM_RARITY)i;
                    GameObject obj = Instantiate(m_MaterialEntryPrefab, m_EntryParent.transform);
                    UI_EditMaterialEntry entry = obj.GetComponent<UI_EditMaterialEntry>();
                    yield return StartCoroutine(entry.SetData(rarity));
                }

                break;
        }

        m_IsRunningCreateEntry = false;
    }
    
    /// <summary>
    /// Takes the children found under m_EntryParent's name and destroys each one except the parent
    /// itself, leaving only the container.
    /// </summary>
    private void DestroyEntry()
    {
        GameObject[] objs = GameManager.GetChildrenObj(m_EntryParent.name);
        foreach (GameObject obj in objs)
        {
            if (obj == m_EntryParent)
                continue;
            Destroy(obj);
        }
    }
}
