/*
 * Runs the confirmation dialog for material conversion. Another script sets UIManager.NoticeType,
 * NoticeItem and IsOpenConversionNotice. Update sees the flag, opens the dialog with those values,
 * and clears the flag so each request opens it once. Open picks the message by type and stores the
 * type and item. OK runs the matching GameManager conversion and Cancel only closes, each with its
 * own sound.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

/// <summary>
/// 装備画面変換確認スクリプト
/// </summary>
public class UI_Edit_ConversionNotice : MonoBehaviour
{
    // 各種ManagerクラスへのReference
    private GameManager GameManager = null;
    private UIManager UIManager = null;
    private AudioManager AudioManager = null;

    /// <summary>
    /// The type and item are stored in Open, so OK acts on the request that was shown rather than
    /// on UIManager's current values.
    /// </summary>
    private DEFINE.UI_NOTICE_TYPE m_NoticeType;
    private ItemState m_ItemState;

    [SerializeField] private Text m_Notice;

    // Use this for initialization
    private void Start()
    {
        // 各種Managerクラスの取得
        this.GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        this.UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        this.AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;

        Close();
    }

    // Update is called once per frame
    private void Update()
    {
        if (this.UIManager.IsOpenConversionNotice == true)
        {
            Open(this.UIManager.NoticeType, this.UIManager.NoticeItem);
            this.UIManager.IsOpenConversionNotice = false;
        }
    }

    public void Open(DEFINE.UI_NOTICE_TYPE type, ItemState item)
    {
        // Types not handled in the switch keep this fallback text.
        m_Notice.text = "!ERROR";

        switch (type)
        {
            case DEFINE.UI_NOTICE_TYPE.CONVERSION_HIGHGRADE_EQUIP:
            case DEFINE.UI_NOTICE_TYPE.CONVERSION_HIGHGRADE_INVENTORTY:
                m_Notice.text = this.UIManager.GetUIText(250, DEFINE.LANG_SETTING.NONE);
                break;
            case DEFINE.UI_NOTICE_TYPE.CONVERSION_ALL:
                // The convert-all message follows the current high-grade setting: text 252 when it
                // is on, text 251 when it is off.
                if(this.GameManager.IsConversionHighGrade == true)
                {
                    m_Notice.text = this.UIManager.GetUIText(252, DEFINE.LANG_SETTING.NONE);
                }
                else
                {
                    m_Notice.text = this.UIManager.GetUIText(251, DEFINE.LANG_SETTING.NONE);
                }
                break;
        }

        m_NoticeType = type;
        m_ItemState = item;

        var cg = gameObject.GetComponent<CanvasGroup>();
        cg.alpha = 1;
        cg.blocksRaycasts = true;

        this.AudioManager.PlaySE("SE0080", 0f);
    }

    public void Close()
    {
        var cg = gameObject.GetComponent<CanvasGroup>();
        cg.alpha = 0;
        cg.blocksRaycasts = false;
    }

    public void OnClick_OK()
    {
        switch (m_NoticeType)
        {
            // The two single-item types differ only in the slot type passed to the conversion.
            case DEFINE.UI_NOTICE_TYPE.CONVERSION_HIGHGRADE_EQUIP:
                this.GameManager.ExecConversionMaterial(DEFINE.UI_ITEMSLOT_TYPE.EQUIP, m_ItemState);
                break;
            case DEFINE.UI_NOTICE_TYPE.CONVERSION_HIGHGRADE_INVENTORTY:
                this.GameManager.ExecConversionMaterial(DEFINE.UI_ITEMSLOT_TYPE.INVENTORY, m_ItemState);
                break;
            case DEFINE.UI_NOTICE_TYPE.CONVERSION_ALL:
                // The all-items conversion does not use the stored item.
                this.GameManager.ExecAllConversionMaterial();
                break;
        }

        this.AudioManager.PlaySE("SE0071", 0f);

        Close();
    }

    public void OnClick_Cancel()
    {
        this.AudioManager.PlaySE("SE0010", 0f);
        Close();
    }
}
