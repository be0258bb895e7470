/*
 * Draws one filter tab as selected or not by matching its serialized type against
 * UIManager.EditAffixType, and redraws only when that match flips. The selected tab is opaque with
 * yellow text and its button is disabled. Clicking a tab sets EditAffixType to that tab's type,
 * and every tab picks up the change on its next Update.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 装備画面フィルタタブスクリプト
/// </summary>
public class UI_EditFilterTab : MonoBehaviour
{
    // 各種ManagerクラスへのReference
    private UIManager UIManager = null;
    private AudioManager AudioManager = null;

    /// <summary>
    /// Starts false, so a matching tab is drawn active on its first Update, while a non-matching
    /// tab keeps its scene colours until it has been active once.
    /// </summary>
    private bool m_IsActive;

    [SerializeField] private Common.DEFINE.UI_AFFIX_EDIT_TYPE m_Type;
    [SerializeField] private Button m_Button;
    [SerializeField] private Image m_Tab;
    [SerializeField] private Text m_Text;

    private readonly Color32 COLOR_TAB_NORMAL = new Color32(255, 255, 255, 192);
    private readonly Color32 COLOR_TAB_ACTIVE = new Color32(255, 255, 255, 255);
    private readonly Color32 COLOR_FONT_NORMAL = new Color32(255, 255, 255, 255);
    private readonly Color32 COLOR_FONT_ACTIVE = new Color32(255, 255, 128, 255);

    private void Start()
    {
        // 各種Managerクラスの取得
        this.UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        this.AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;
    }

    private void Update()
    {
        // アクティブ状態が変わったら更新する
        bool b_Update = false;
        if (m_Type != this.UIManager.EditAffixType && m_IsActive == true)
        {
            m_IsActive = false;
            b_Update = true;
        }
        if (m_Type == this.UIManager.EditAffixType && m_IsActive == false)
        {
            m_IsActive = true;
            b_Update = true;
        }

        if (b_Update == true)
        {
            Update_Draw();
        }
    }

    private void Update_Draw()
    {
        if (m_IsActive == true)
        {
            // The current tab's button is disabled so it cannot be clicked again.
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
        this.UIManager.EditAffixType = m_Type;
        this.AudioManager.PlaySE("SE0020", 0);
    }
}
