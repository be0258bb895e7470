/*
 * Builds the costume menu on demand and tears it down on close. Open shows this CanvasGroup,
 * instantiates the menu prefab under m_UIParent, takes the entry parent from
 * UI_CostumeChangePrefab, and starts CreateEntry. CreateEntry adds one UI_CostumeChangeEntry for
 * each unlocked character id from 0 to 5. Close stops that coroutine and destroys everything under
 * m_UIParent. Start calls Close, so the menu begins hidden and empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class UI_CostumeChange : MonoBehaviour
{
    private GameManager GameManager;
    private UIManager UIManager;

    [SerializeField]
    private GameObject m_UIParent;

    [SerializeField]
    private GameObject m_UIPrefab;

    private GameObject m_UIObj;

    private GameObject m_EntryParent;
    [SerializeField]
    private GameObject m_EntryPrefab;

    // Start is called before the first frame update
    void Start()
    {
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;

        Close();
    }

    // Update is called once per frame
    void Update()
    {
    }


    public void Open()
    {
        {
            CanvasGroup grp = GetComponent<CanvasGroup>();
            grp.alpha = 1f;
            grp.blocksRaycasts = true;
        }

        // With either reference unassigned, the panel becomes visible but stays empty.
        if (m_UIParent == null || m_UIPrefab == null)
        {
            return;
        }

        //メニュー作成
        m_UIObj = Instantiate(m_UIPrefab, m_UIParent.transform);

        //衣装メニューのパラメーターをもらう
        UI_CostumeChangePrefab costumePrefab = m_UIObj.GetComponent<UI_CostumeChangePrefab>();

        //衣装メニューの親をもらう
        m_EntryParent = costumePrefab.GetEntryParent();

        //エントリー作成
        StartCoroutine(CreateEntry());
    }

    public void Close()
    {
        // Stopped first so CreateEntry adds no more entries after the menu has been torn down.
        StopAllCoroutines();

        {
            CanvasGroup grp = GetComponent<CanvasGroup>();
            grp.alpha = 0f;
            grp.blocksRaycasts = false;
        }

        if (m_UIParent != null)
        {
            //子供取得
            GameObject[] uiChildren = GameManager.GetChildrenObj(m_UIParent.name);

            //破棄
            foreach(GameObject childObj in uiChildren)
            {
                //親は破棄しない
                if(childObj == m_UIParent)
                {
                    continue;
                }

                Destroy(childObj);
            }
        }
    }

    private IEnumerator CreateEntry()
    {
        for (int player_id = 0; player_id < 6; player_id++)
        {
            //解放されていなかったら表示しない
            if(!GameManager.IsUnlockCostume(player_id))
            {
                continue;
            }

            GameObject entryObj = Instantiate(m_EntryPrefab, m_EntryParent.transform);
            entryObj.SetActive(true);

            UI_CostumeChangeEntry entry = entryObj.GetComponent<UI_CostumeChangeEntry>();
            // Waiting on each SetData means the entries are filled one after another, not all at
            // once.
            yield return StartCoroutine(entry.SetData(player_id));
        }
    }
}
