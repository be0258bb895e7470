/*
 * Shows one affix of the item being edited and applies ExecEditAffix to it when clicked. Each
 * frame Update compares the cached affix and material numbers with UIManager.EditItemState and
 * GameManager, and restarts SetData when any value changed. It destroys the entry once its index
 * falls outside the affix list. SetData writes the description and color and enables the button
 * only when owned material covers the cost. A click deducts the cost, runs the edit, plays a sound
 * and fades the overlay image from opaque to clear.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Common;

/// <summary>
/// 装備画面時の錬成エントリスクリプト
/// </summary>
public class UI_EditAffixEntry : MonoBehaviour
{
    private const float FADE_TIME = 0.5f;
    private bool m_IsEndInit = false;
    private bool m_IsRunningSetData = false;
    private int m_MaterialCount;
    private int m_NeedMaterialCost;
    private Affix m_Affix;
    /// <summary>
    /// Defaults to 0, so before SetData runs, the entry tracks the first affix.
    /// </summary>
    private int m_AffixIdx;

    // 各種ManagerクラスへのReference
    private ItemManager ItemManager = null;
    private UIManager UIManager = null;
    private GameManager GameManager = null;
    private AudioManager AudioManager = null;

    [SerializeField] private Image m_Fade;
    [SerializeField] private Text m_Description;
    [SerializeField] private Button m_Button;

    /// <summary>
    /// 初期化
    /// </summary>
    private void Start()
    {
        // 各種Managerクラスの取得
        this.ItemManager = SingletonMonoBehaviour<ItemManager>.Instance;
        this.UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        this.GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        this.AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;

        // The overlay starts fully transparent, and only SetTween makes it flash visible.
        var _color = m_Fade.color;
        _color.a = 0;
        m_Fade.color = _color;

        m_IsEndInit = true;
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update()
    {
        // インデックスが配列外なら消去する
        if (m_AffixIdx >= this.UIManager.EditItemState.affixList.Count)
        {
            Destroy(gameObject);
            return;
        }

        var dataAffix = this.UIManager.EditItemState.affixList[m_AffixIdx];
        bool b_IsUpdate = false;
        // On the first frame m_Affix is its default, so any real affix differs and triggers
        // SetData.
        if (m_Affix.affix_id != dataAffix.affix_id || m_Affix.primaryValue != dataAffix.primaryValue || m_Affix.secondaryValue != dataAffix.secondaryValue)
        {
            m_Affix = dataAffix;
            b_IsUpdate = true;
        }

        // The owned amount for the item's rarity and the edit cost are fetched again for the
        // comparison and again for the assignment.
        if (m_MaterialCount != this.GameManager.GetEditAffixMaterial(this.UIManager.EditItemState.rarity)
            || m_NeedMaterialCost != this.ItemManager.GetEditMaterialCost(this.UIManager.EditItemState))
        {
            m_MaterialCount = this.GameManager.GetEditAffixMaterial(this.UIManager.EditItemState.rarity);
            m_NeedMaterialCost = this.ItemManager.GetEditMaterialCost(this.UIManager.EditItemState);
            b_IsUpdate = true;
        }

        if (b_IsUpdate)
        {
            StartCoroutine(SetData(m_AffixIdx, m_Affix));
        }
    }

    /// <summary>
    /// エントリ情報を設定する
    /// </summary>
    public IEnumerator SetData(int index, Affix affix)
    {
        // 初期化待ち
        while (m_IsEndInit == false)
        {
            yield return null;
        }

        // 設定状態なら終了する
        if (m_IsRunningSetData == true)
        {
            yield break;
        }

        // 設定状態をtrueにする
        m_IsRunningSetData = true;

        var cg = gameObject.GetComponent<CanvasGroup>();
        cg.alpha = 0;
        cg.blocksRaycasts = false;

        // データ設定    
        m_Description.text = this.ItemManager.GetAffixDescription(affix, false, DEFINE.LANG_SETTING.NONE);
        m_Description.color = this.ItemManager.GetItemColor(this.UIManager.EditItemState);

        cg.alpha = 1;
        cg.blocksRaycasts = true;

        m_AffixIdx = index;
        m_Affix = affix;



        // For example, 3 owned against a cost of 5 disables the button, and 5 against 5 enables
        // it.
        if(m_MaterialCount >= m_NeedMaterialCost)
        {
            m_Button.interactable = true;
        }
        else
        {
            m_Button.interactable = false;
        }

        // 設定状態をfalseにする
        m_IsRunningSetData = false;
    }

    /// <summary>
    /// クリック処理
    /// </summary>
    public void OnClick()
    {
        // The cost is negated so that AddEditAffixMaterial subtracts it. A cost of 5 adds -5.
        var cost = this.ItemManager.GetEditMaterialCost(this.UIManager.EditItemState) * -1;
        this.GameManager.AddEditAffixMaterial(this.UIManager.EditItemState.rarity, cost);
        this.GameManager.ExecEditAffix(this.UIManager.EditItemState, m_AffixIdx);
        // The changed affix and material totals are picked up by the next Update, which refreshes
        // the text through SetData.
        SetTween();

        this.AudioManager.PlaySE("SE0070", 0);
    }

    private void SetTween()
    {
        // iTween calls UpdateTween_Alpha by name with values falling linearly from 1 to 0 over
        // FADE_TIME, which is 0.5 seconds.
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", FADE_TIME, "onupdatetarget", gameObject, "onupdate", "UpdateTween_Alpha", "easeType", iTween.EaseType.linear));
    }

    private void UpdateTween_Alpha(float value)
    {
        var _color = m_Fade.color;
        _color.a = value;
        m_Fade.color = _color;
    }

    private void OnDestroy()
    {
        // Stops any running fade so no update callback targets the destroyed object.
        iTween.Stop(gameObject);
    }
}
