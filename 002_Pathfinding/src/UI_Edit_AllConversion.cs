/*
 * Syncs the high-grade conversion toggle with GameManager.IsConversionHighGrade and shows the
 * convert-all button only while the equipment inventory has items. Update does this only in the
 * UI_MAIN game step. A click converts nothing itself: it sets UIManager's notice flag with type
 * CONVERSION_ALL, which UI_Edit_ConversionNotice picks up to ask for confirmation.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 装備画面一括変換ボタンのスクリプト
/// </summary>
public class UI_Edit_AllConversion : MonoBehaviour
{
    // 各種ManagerクラスへのReference
    private GameManager GameManager = null;
    private UIManager UIManager = null;
    private ItemManager ItemManager = null;

    [SerializeField] private Toggle m_Toggle;

    /// <summary>
    /// Tracks the current visibility so Open and Close run only when it changes.
    /// </summary>
    private bool m_IsOpen;

    // Use this for initialization
    private void Start()
    {
        // 各種Managerクラスの取得
        this.UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        this.GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        this.ItemManager = SingletonMonoBehaviour<ItemManager>.Instance;

        m_Toggle.isOn = this.GameManager.IsConversionHighGrade;

        Close();
    }

    // Update is called once per frame
    private void Update()
    {
        // Outside UI_MAIN, neither the toggle sync nor the visibility check runs.
        if(this.GameManager.GetGameStep() != Common.DEFINE.GAME_STEP.UI_MAIN)
        {
            return;
        }

        if(this.GameManager.IsConversionHighGrade != m_Toggle.isOn)
        {
            this.GameManager.IsConversionHighGrade = m_Toggle.isOn;
        }

        // 装備リストがあるか
        var b_Open = false;
        if(this.GameManager.GetInventoryList(Common.DEFINE.ITEM_CATEGORY.EQUIP).Count > 0)
        {
            b_Open = true;
        }

        // For example, when equipment goes from 0 items to 1, the button opens once, and later
        // frames with items change nothing.
        if(b_Open == true && m_IsOpen == false)
        {
            Open();
        }
        else if(b_Open == false && m_IsOpen == true)
        {
            Close();
        }
    }

    public void OnClickButton()
    {
        this.UIManager.IsOpenConversionNotice = true;
        this.UIManager.NoticeType = Common.DEFINE.UI_NOTICE_TYPE.CONVERSION_ALL;
    }

    private void Open()
    {
        var cg = gameObject.GetComponent<CanvasGroup>();
        cg.alpha = 1;
        cg.blocksRaycasts = true;
        m_IsOpen = true;
    }

    private void Close()
    {
        var cg = gameObject.GetComponent<CanvasGroup>();
        cg.alpha = 0;
        cg.blocksRaycasts = false;
        m_IsOpen = false;
    }
}
