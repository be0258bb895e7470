/*
 * Shows a draining bar above the parent map character while its action is RETURN_CAST. Update
 * hides the background and bar for any other action and shows them on the first frame of a cast.
 * m_IsDisplay records the current state, so the enabled flags change only when the state flips.
 */
using UnityEngine;
using UnityEngine.UI;
using static Common.DEFINE;

public class CharacterCastReturnTown : MonoBehaviour
{
    [SerializeField]
    private Image m_BG = null;      //背景画像
    [SerializeField]
    private Image m_Fill = null;    //バー

    [SerializeField]
    private MapCharacter m_MapCharacter = null;   //親

    //--------------------------------
    //表示状態
    private bool m_IsDisplay = false;

    //--------------------------------
    private void Start()
    {
        // Starts hidden so no bar appears before the first cast.
        Hidden();
    }

    //--------------------------------
    private void Update()
    {
        //帰還詠唱でなければ表示しない
        if (m_MapCharacter.Action != MAPCHAR_ACTION.RETURN_CAST)
        {
            if (m_IsDisplay)
            {
                Hidden();
            }
            return;
        }

        if (!m_IsDisplay)
        {
            Display();
        }

        // The bar shrinks as ReturnTownCastTime rises toward 2.5. At a cast time of 1.0 the bar is
        // 0.6 full, and at 2.5 it is empty.
        Update_Draw();
    }

    //--------------------------------
    private void Update_Draw()
    {
        //完了までの割合
        float fulfillPer = m_MapCharacter.ReturnTownCastTime / 2.5f;

        //バーは逆向きに動かす
        float revPer = 1f - fulfillPer;

        //ゲージをセット
        m_Fill.fillAmount = revPer;
    }

    //--------------------------------
    private void Hidden()
    {
        m_BG.enabled = false;
        m_Fill.enabled = false;
        m_IsDisplay = false;
    }
    
    //--------------------------------
    private void Display()
    {
        m_BG.enabled = true;
        m_Fill.enabled = true;
        m_IsDisplay = true;
    }
}
