/*
 * Draws one player buff as an icon, a remaining-time label and a fill. The entry is tied to its
 * position in the player's buffStateList by m_Index. SetData waits for Start to finish, then binds
 * the index and draws once. After that, Update redraws only when the buff id or the remaining
 * time, cut down to tenths of a second, differs from the cached m_State.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_BuffStateEntry : MonoBehaviour
{
    private CharacterManager CharacterManager;

    private bool m_IsEndInit;

    private Common.BuffState m_State;

    [SerializeField]
    private Image m_Icon;
    [SerializeField]
    private Image m_RectRemaining;
    [SerializeField]
    private Text m_TimeText;

    /// <summary>
    /// -1 means SetData has not yet bound this entry, so Update does nothing.
    /// </summary>
    private int m_Index = -1;

    // Start is called before the first frame update
    void Start()
    {
        CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;

        m_State = new Common.BuffState();

        m_IsEndInit = true;
    }

    // Update is called once per frame
    void Update()
    {
        if(m_Index == -1)
        {
            return;
        }

        MapCharacter playerMapCharacter = CharacterManager.GetPlayerMapCharacter();

        //もしイレギュラーが発生したら消す
        if (m_Index >= playerMapCharacter.LocalState.buffStateList.Count)
        {
            // The list has shrunk below this entry's index, so the whole entry object is removed.
            Destroy(gameObject);

            return;
        }

        //バフ情報を保存しておく
        Common.BuffState buffState = playerMapCharacter.LocalState.buffStateList[m_Index];

        //少数切り捨てして比較する
        float remainingTime = buffState.remainingTime;
        // Example: 3.47 becomes 34.7, then 34, then 3.4. The text and fill then change at most
        // once per tenth of a second instead of every frame.
        remainingTime *= 10;
        remainingTime = Mathf.Floor(remainingTime);
        remainingTime /= 10;

        // Comparing floats for exact equality works here because the cached value was cut down the
        // same way.
        if((m_State.buff_id != buffState.buff_id) || 
           (m_State.remainingTime != remainingTime))
        {
            //前回の状態を更新
            m_State = buffState;

            //状態を更新
            m_State.remainingTime = remainingTime;

            //更新
            Update_Draw();
        }
    }

    private void Update_Draw()
    {
        m_Icon.sprite = CharacterManager.GetBuffIconSprite(m_State.buff_id);

        m_TimeText.text = m_State.remainingTime.ToString("F1");

        float rectRema = 0f;
        if(m_State.startTime > 0)
        {
            //残り時間から割合を算出していく
            rectRema = 1f - m_State.remainingTime / m_State.startTime;
        }
        m_RectRemaining.fillAmount = rectRema;
    }

    public IEnumerator SetData(int index)
    {
        while (m_IsEndInit == false)
        {
            yield return null;
        }

        m_Index = index;

        MapCharacter player = CharacterManager.GetPlayerMapCharacter();

        // The index must still be in range when this runs. The value is stored without being cut
        // down, so the first Update normally redraws once.
        m_State = player.LocalState.buffStateList[index];

        Update_Draw();
    }
}
