/*
 * Creates one UI_BuffStateEntry per buff on the player character. m_ListCount is the buff count
 * already handled. When the list grows, Update creates entries only for the new indices. When it
 * shrinks, only the count is updated, and entries whose index now lies past the end remove
 * themselves in UI_BuffStateEntry.Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_BuffState : MonoBehaviour
{
    private GameManager GameManager;
    private CharacterManager CharacterManager;

    [SerializeField]
    private int m_ListCount;

    [SerializeField]
    private GameObject m_EntryParent;
    [SerializeField]
    private GameObject m_EntryPrefab;

    // Start is called before the first frame update
    void Start()
    {
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing is read while a map is loading.
        if (GameManager.IsNowMapLoading())
        {
            return;
        }

        MapCharacter playerMapCharacter = CharacterManager.GetPlayerMapCharacter();

        List<Common.BuffState> buffStateList = playerMapCharacter.LocalState.buffStateList;

        //前回のリストより変化していたら
        if(m_ListCount != buffStateList.Count)
        {
            //前回のリストより数が増大
            if (m_ListCount < buffStateList.Count)
            {
                // Example: going from 2 to 5 buffs creates entries for indices 2, 3 and 4. The
                // existing entries keep indices 0 and 1.
                int currentIndex = m_ListCount;
                int increaseNum = buffStateList.Count - m_ListCount;

                for (int i = 0; i < increaseNum; i++)
                {
                    int createIndex = currentIndex + i;

                    CreateEntry(createIndex);
                }
            }

            //今回のサイズを代入し、次回の処理に備えておく
            m_ListCount = buffStateList.Count;
        }
    }

    private void CreateEntry(int index)
    {
        // The new entry's Start has not run yet at this point, which is why SetData waits for it
        // before binding the index.
        GameObject entryObj = Instantiate(m_EntryPrefab, m_EntryParent.transform);
        UI_BuffStateEntry entry = entryObj.GetComponent<UI_BuffStateEntry>();

        // The coroutine runs on this component, not on the new entry.
        StartCoroutine(entry.SetData(index));
    }
    private void DestroyEntry()
    {
        UI_BuffStateEntry[] entrys = m_EntryParent.GetComponentsInChildren<UI_BuffStateEntry>();

        foreach(UI_BuffStateEntry entry in entrys)
        {
            Destroy(entry); //!< ここではGameObjectは消さない
        }
    }
}
