/*
 * Shows the detail card for one skill in the skill tree: icon, name with an active or passive tag,
 * MP cost, points needed to level up, description and recast data. Open stores the skill id and
 * level, draws the card and shows it. While the card is open, Update re-reads the player's level
 * of that skill every frame and redraws when it changes. Close hides the card and stops that
 * polling.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DEFINE = Common.DEFINE;
using Common;

public class UI_SkillTree_Detail : MonoBehaviour
{
    private SkillManager SkillManager;
    private CharacterManager CharacterManager;
    private UIManager UIManager;
    private GameManager GameManager;

    private int m_SkillID = 0;
    private int m_SkillLv = 0;
    /// <summary>
    /// Update polls the skill level only while this is true, so a closed card does no redraw work.
    /// </summary>
    private bool m_IsOpen = false;

    // UIのバーション差分でUI要素に差があるので鍵→Only変数で対応
    // UIバーション変更対象UI[↓]↓↓↓↓↓↓↓↓↓
    [SerializeField] private Image m_Icon = null;
    [SerializeField] private Text m_SkillName = null;
    [SerializeField] private Text m_Description_Current = null;
    [SerializeField] private Text m_Description_Next = null;
    // UIバーション変更対象UI[↑]↑↑↑↑↑↑↑↑↑↑

    void Start()
    {
        this.SkillManager = SingletonMonoBehaviour<SkillManager>.Instance;
        this.CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
        this.UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        this.GameManager = SingletonMonoBehaviour<GameManager>.Instance;

        this.Close();
    }

    void Update()
    {
        GameObject playerObj =
            this.CharacterManager.GetPlayerObject();

        if(m_IsOpen &&
            m_SkillLv != SkillManager.GetSkillLv(m_SkillID, playerObj))
        {
            // The level is fetched with the player object every frame. For example, learning the
            // skill while its card is open turns 0 into 1 and redraws the card as learned.
            m_SkillLv = SkillManager.GetSkillLv(m_SkillID, playerObj);

            this.Update_Draw();
        }
    }

    public void Open(int skill_id, int skill_lv)
    {
        // データセット
        m_SkillID = skill_id;
        m_SkillLv = skill_lv;

        this.Update_Draw();

        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.alpha = 1.0f;
        // The card becomes visible but does not block raycasts, so clicks reach the UI beneath it.
        cg.blocksRaycasts = false;

        m_IsOpen = true;
    }
    public void Close()
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.alpha = 0.0f;
        cg.blocksRaycasts = false;
        m_IsOpen = false;
    }

    private void Update_Draw()
    {
        // スキルカテゴリ取得
        DEFINE.SKILL_CATEGORY skillCategory =
            SkillManager.GetSkillCategory(m_SkillID);

        // プレイヤーオブジェクト取得
        GameObject playerObj =
            this.CharacterManager.GetPlayerObject();

        int playerSkillLv;
        int nextSkillLV;
        // A learned skill is described at its current level, and its next level is one higher
        // until the enhanced maximum, where it becomes -1. A skill at level 0 or below is
        // described as level 1 with next level -1.
        if(m_SkillLv > 0)
        {
            // 習得済みの場合
            playerSkillLv = m_SkillLv;
            if(m_SkillLv >= SkillManager.GetEnhancedMaxSkillLv(m_SkillID))
            {
                nextSkillLV = -1;
            }
            else
            {
                nextSkillLV = playerSkillLv + 1;
            }
        }
        else
        {
            // 未取得の場合
            playerSkillLv = 1;
            nextSkillLV = -1;
        }

        // アイコン画像
        m_Icon.sprite =
            SkillManager.GetIconSprite(m_SkillID);

        // スキル名
        m_SkillName.text = SkillManager.GetSkillDispName(m_SkillID);
        m_SkillName.text += " ";
        switch(skillCategory)
        {
        case DEFINE.SKILL_CATEGORY.ACTIVE:
            m_SkillName.text += "<" + UIManager.GetUIText(1020) + ">";
            break;
        case DEFINE.SKILL_CATEGORY.PASSIVE:
            m_SkillName.text += "<" + UIManager.GetUIText(1021) + ">";
            break;
        }

        // スキル説明(現行)
        m_Description_Current.text = String.Empty;
        int skillMPCost = this.SkillManager.GetMPCost(
            m_SkillID,
            playerObj,
            playerSkillLv);
        // MP cost appears only for active skills. Passive skills start straight with the points
        // label.
        if(skillCategory == DEFINE.SKILL_CATEGORY.ACTIVE)
        {
            m_Description_Current.text +=
                UIManager.GetUIText(1030) + " " + skillMPCost;
            m_Description_Current.text += "    ";
        }

        m_Description_Current.text += UIManager.GetUIText(1041);
        // Points are looked up at the unenhanced level from GameManager, while the description
        // below uses m_SkillLv from SkillManager. A result of 0 or less prints "--".
        int needPoint = SkillManager.GetLvupNeedPoint(m_SkillID, GameManager.GetPlayerSkillLv_NotEnhanced(m_SkillID));
        if(needPoint > 0)
        {
            m_Description_Current.text += needPoint;
        }
        else
        {
            m_Description_Current.text += "--";
        }
        m_Description_Current.text += "\n";
        m_Description_Current.text += "\n";

        m_Description_Current.text += this.SkillManager.CreateDescriptionText(
            m_SkillID,
            playerSkillLv,
            playerObj);
        m_Description_Current.text += "\n";

        // 再詠唱
        float recastTime = 0.0f;
        recastTime = this.SkillManager.GetRecastTime(
            m_SkillID,
            playerObj);
        // The recast block is added only when the recast time is above zero: UI text 1050, the
        // time and UI text 1052, then on a new line UI text 1051 and a label chosen by recast type
        // (ATTACK_SPD, CAST_SPD or NONE).
        if(recastTime > 0.0f)
        {
            m_Description_Current.text += this.UIManager.GetUIText(1050);
            m_Description_Current.text += recastTime;
            m_Description_Current.text += this.UIManager.GetUIText(1052);
            
            m_Description_Current.text += "\n";
            m_Description_Current.text += this.UIManager.GetUIText(1051);
            DEFINE.SKILL_RECASTTYPE recastType =
                this.SkillManager.GetRecastType(
                    m_SkillID,
                    playerObj);
            switch(recastType)
            {
            case DEFINE.SKILL_RECASTTYPE.ATTACK_SPD:
                m_Description_Current.text += this.UIManager.GetUIText(80);
                break;
            case DEFINE.SKILL_RECASTTYPE.CAST_SPD:
                m_Description_Current.text += this.UIManager.GetUIText(81);
                break;
            case DEFINE.SKILL_RECASTTYPE.NONE:
                m_Description_Current.text += this.UIManager.GetUIText(1053);
                break;
            }
        }
    }
}
