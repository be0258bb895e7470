/*
 * Builds and shows the skill tree for the player's role: a base-skill entry, three sections of
 * four tiers of skill entries, tier titles and a level gauge. Open fills each tier container from
 * the skill sheet rows that match its section, tier and the player's role, sets the section titles
 * for the role and then shows the panel. Close hides the panel and destroys the entries. Update
 * polls the base skill id and its unenhanced level, and refreshes the gauge and tier titles when
 * either changes. Tier titles light up at base skill levels 1, 4, 7 and 10.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DEFINE = Common.DEFINE;

[RequireComponent(typeof(CanvasGroup))]
public class UI_SkillTree : MonoBehaviour
{
    private SkillManager SkillManager;
    private ParamManager ParamManager;
    private GameManager GameManager;
    private UIManager UIManager;
    private ConfigManager ConfigManager;

    // Prefab
    [SerializeField] GameObject SkillEntryPrefab = null;

    // 基本スキル
    [SerializeField] UI_SkillTree_Entry BaseSkillEntry = null;
    
    // Tier
    [SerializeField] Text m_TitleText_Tier1 = null;
    [SerializeField] Text m_TitleText_Tier2 = null;
    [SerializeField] Text m_TitleText_Tier3 = null;
    [SerializeField] Text m_TitleText_Tier4 = null;

    // セクション
    [SerializeField] Text m_TitleText_Section00 = null;
    [SerializeField] Text m_TitleText_Section01 = null;
    [SerializeField] Text m_TitleText_Section02 = null;

    // Section00
    [SerializeField] GameObject m_SubWindows_Section00_Tier01 = null;
    [SerializeField] GameObject m_SubWindows_Section00_Tier02 = null;
    [SerializeField] GameObject m_SubWindows_Section00_Tier03 = null;
    [SerializeField] GameObject m_SubWindows_Section00_Tier04 = null;

    // Section01
    [SerializeField] GameObject m_SubWindows_Section01_Tier01 = null;
    [SerializeField] GameObject m_SubWindows_Section01_Tier02 = null;
    [SerializeField] GameObject m_SubWindows_Section01_Tier03 = null;
    [SerializeField] GameObject m_SubWindows_Section01_Tier04 = null;

    // Section02
    [SerializeField] GameObject m_SubWindows_Section02_Tier01 = null;
    [SerializeField] GameObject m_SubWindows_Section02_Tier02 = null;
    [SerializeField] GameObject m_SubWindows_Section02_Tier03 = null;
    [SerializeField] GameObject m_SubWindows_Section02_Tier04 = null;

    // 習得ゲージ
    [SerializeField] Image m_BaseSkillLvFill = null;

    // 詳細
    [SerializeField] UI_SkillTree_Detail m_SkillDetail = null;

    /// <summary>
    /// Base skill id as of the last refresh. It is -1 before the first Open or Update, so the first
    /// Update refreshes unless the current id is also -1.
    /// </summary>
    private int m_BaseSkillID = -1;

    /// <summary>
    /// Guards Open against being entered again before it has finished.
    /// </summary>
    private bool m_IsRunningOpen = false;
    private int m_BaseSkillLv = 0;

    readonly Color32 COLOR_ENABLED = new Color32(255, 255, 255, 255);
    readonly Color32 COLOR_DISABLED = new Color32(96, 96, 96, 255);

    void Start()
    {
        this.SkillManager = SingletonMonoBehaviour<SkillManager>.Instance;
        this.ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;
        this.GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        this.UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        this.ConfigManager = SingletonMonoBehaviour<ConfigManager>.Instance;
        // The panel starts hidden. Close also calls ExecDestroy on any UI_SkillTree_Entry already
        // under the tier containers.
        this.Close();
    }

    void Update()
    {
        // 成長点変化時、ツリーUI更新
        if(m_BaseSkillID != this.SkillManager.GetBaseSkillParam().id ||
            m_BaseSkillLv != this.GameManager.GetPlayerSkillLv_NotEnhanced(m_BaseSkillID))
        {
            // A new base skill or a changed unenhanced level triggers the refresh. The level is
            // re-read after the id is updated, so it belongs to the new skill.
            m_BaseSkillID = this.SkillManager.GetBaseSkillParam().id;
            m_BaseSkillLv = this.GameManager.GetPlayerSkillLv_NotEnhanced(m_BaseSkillID);

            this.Update_BaseSkillLvFill();
            this.Update_TierTitle();
        }
    }

    // データセット＆開く
    public IEnumerator Open()
    {
        if(m_IsRunningOpen)
        {
            yield break;
        }
        m_IsRunningOpen = true;

        int baseSkillID = this.SkillManager.GetBaseSkillParam().id;

        // 基本スキル
        StartCoroutine(BaseSkillEntry.SetData(baseSkillID));
        // The base entry and all twelve SetupEntry coroutines are started without being awaited,
        // so the panel is shown below before entries finish filling in. Each SetupEntry adds its
        // own tier's entries one at a time.
        m_BaseSkillID = baseSkillID;
        m_BaseSkillLv = this.GameManager.GetPlayerSkillLv_NotEnhanced(baseSkillID);

        // Section00
        StartCoroutine(SetupEntry(0, 1, m_SubWindows_Section00_Tier01));
        StartCoroutine(SetupEntry(0, 2, m_SubWindows_Section00_Tier02));
        StartCoroutine(SetupEntry(0, 3, m_SubWindows_Section00_Tier03));
        StartCoroutine(SetupEntry(0, 4, m_SubWindows_Section00_Tier04));

        // Section01
        StartCoroutine(SetupEntry(1, 1, m_SubWindows_Section01_Tier01));
        StartCoroutine(SetupEntry(1, 2, m_SubWindows_Section01_Tier02));
        StartCoroutine(SetupEntry(1, 3, m_SubWindows_Section01_Tier03));
        StartCoroutine(SetupEntry(1, 4, m_SubWindows_Section01_Tier04));

        // Section02
        StartCoroutine(SetupEntry(2, 1, m_SubWindows_Section02_Tier01));
        StartCoroutine(SetupEntry(2, 2, m_SubWindows_Section02_Tier02));
        StartCoroutine(SetupEntry(2, 3, m_SubWindows_Section02_Tier03));
        StartCoroutine(SetupEntry(2, 4, m_SubWindows_Section02_Tier04));

        // プレイヤーの職業から各タイトルを変更
        DEFINE.PLAYER_ROLE playerRole = this.GameManager.GetPlayerRole();
        // Only MELEE and CASTER set section titles. Any other role leaves the texts as they were.
        switch(playerRole)
        {
        case DEFINE.PLAYER_ROLE.MELEE:
            m_TitleText_Section00.text = UIManager.GetUIText(1001);
            m_TitleText_Section01.text = UIManager.GetUIText(1002);
            m_TitleText_Section02.text = UIManager.GetUIText(1003);
            break;
        case DEFINE.PLAYER_ROLE.CASTER:
            m_TitleText_Section00.text = UIManager.GetUIText(1004);
            m_TitleText_Section01.text = UIManager.GetUIText(1005);
            m_TitleText_Section02.text = UIManager.GetUIText(1006);
            break;
        }
        this.Update_TierTitle();

        // ゲージ
        this.Update_BaseSkillLvFill();

        // 開く
        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.alpha = 1.0f;
        cg.blocksRaycasts = true;

        m_IsRunningOpen = false;
    }
    public void Close()
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.alpha = 0.0f;
        cg.blocksRaycasts = false;

        // Calls ExecDestroy on every UI_SkillTree_Entry beneath each container, so the next Open
        // builds the entries again.
        DestroyEntry(m_SubWindows_Section00_Tier01);
        DestroyEntry(m_SubWindows_Section00_Tier02);
        DestroyEntry(m_SubWindows_Section00_Tier03);
        DestroyEntry(m_SubWindows_Section00_Tier04);

        DestroyEntry(m_SubWindows_Section01_Tier01);
        DestroyEntry(m_SubWindows_Section01_Tier02);
        DestroyEntry(m_SubWindows_Section01_Tier03);
        DestroyEntry(m_SubWindows_Section01_Tier04);

        DestroyEntry(m_SubWindows_Section02_Tier01);
        DestroyEntry(m_SubWindows_Section02_Tier02);
        DestroyEntry(m_SubWindows_Section02_Tier03);
        DestroyEntry(m_SubWindows_Section02_Tier04);

        this.m_SkillDetail.Close();
    }

    // 各ティアのタイトルを取得
    private string GetTierTitle(int tier, int baseSkill_id)
    {
        string str = String.Empty;
        string baseSkillDispName =
            this.SkillManager.GetSkillDispName(baseSkill_id);

        // learnablePoint is the base skill level that unlocks the tier, matching the thresholds in
        // Update_TierTitle. A tier outside 1 to 4 gives an empty label and level 0.
        int learnablePoint = 0;
        switch(tier)
        {
            case 1:
                str = UIManager.GetUIText(1010);
                learnablePoint = 1;
                break;
            case 2:
                str = UIManager.GetUIText(1011);
                learnablePoint = 4;
                break;
            case 3:
                str = UIManager.GetUIText(1012);
                learnablePoint = 7;
                break;
            case 4:
                str = UIManager.GetUIText(1013);
                learnablePoint = 10;
                break;
        }

        // For example, tier 2 in English gives UI text 1011 + " (" + name + " Lv.4~)". JP uses a
        // full-width tilde, and other languages get no tilde.
        str += " (" + baseSkillDispName + " Lv." + learnablePoint;
        switch(this.ConfigManager.Language)
        {
        case DEFINE.LANG_SETTING.JP:
            str += "～";
            break;
        case DEFINE.LANG_SETTING.EN:
            str += "~";
            break;
        case DEFINE.LANG_SETTING.ZH_CN:
            str += "~";
            break;
        }
        str += ")";

        return str;
    }

    // スキルEntry設定
    private IEnumerator SetupEntry(int section, int tier, GameObject parentObj)
    {
        // Containers not assigned in the inspector are skipped. DestroyEntry checks the same way.
        if(parentObj == null)
        {
            yield break;
        }

        Data_Skill skillData = this.ParamManager.GetSkillData();
        // Only the first sheet of the skill data is read. Matching rows are added in sheet order,
        // each waiting for the previous entry's SetData.
        foreach(Data_Skill.Param skillParam in skillData.sheets[0].list)
        {
            // スキルセクションフィルター
            if(section != skillParam.section)
            {
                continue;
            }

            // スキルティアフィルター
            if(tier != skillParam.tier)
            {
                continue;
            }

            // スキルロールフィルター
            DEFINE.PLAYER_ROLE skillRole =
                this.SkillManager.GetRole(skillParam.id);
            if(this.GameManager.GetPlayerRole() != skillRole)
            {
                continue;
            }

            // スキル登録
            yield return StartCoroutine(AddEntry(skillParam.id, parentObj.transform));
        }
    }

    // Entryを追加する
    private IEnumerator AddEntry(int skill_id, Transform parentTransform)
    {
        GameObject entryObj = Instantiate(
            SkillEntryPrefab,
            parentTransform);
        // Activated explicitly so the instance is active whatever the prefab's saved state.
        entryObj.SetActive(true);

        UI_SkillTree_Entry skillTree_Entry =
            entryObj.GetComponent<UI_SkillTree_Entry>();

        yield return StartCoroutine(skillTree_Entry.SetData(skill_id));
    }

    private void DestroyEntry(GameObject parentObj)
    {
        if(parentObj == null)
        {
            return;
        }

        UI_SkillTree_Entry[] skillEntryList =
            parentObj.GetComponentsInChildren<UI_SkillTree_Entry>();
        foreach(UI_SkillTree_Entry entry in skillEntryList)
        {
            entry.ExecDestroy();
        }
    }

    // 各ティアタイトル描画更新
    private void Update_TierTitle()
    {
        int baseSkill_id = this.m_BaseSkillID;
        // Each tier title is lit when this level reaches its threshold of 1, 4, 7 or 10. For
        // example, level 5 lights tiers 1 and 2 and greys tiers 3 and 4.
        int baseSkillLv = this.GameManager.GetPlayerSkillLv_NotEnhanced(baseSkill_id);

        // TIER1
        m_TitleText_Tier1.text = GetTierTitle(1, baseSkill_id);
        if(baseSkillLv >= 1)
        {
            m_TitleText_Tier1.color = COLOR_ENABLED;
        }
        else
        {
            m_TitleText_Tier1.color = COLOR_DISABLED;
        }

        // TIER2
        m_TitleText_Tier2.text = GetTierTitle(2, baseSkill_id);
        if(baseSkillLv >= 4)
        {
            m_TitleText_Tier2.color = COLOR_ENABLED;
        }
        else
        {
            m_TitleText_Tier2.color = COLOR_DISABLED;
        }

        // TIER3
        m_TitleText_Tier3.text = GetTierTitle(3, baseSkill_id);
        if(baseSkillLv >= 7)
        {
            m_TitleText_Tier3.color = COLOR_ENABLED;
        }
        else
        {
            m_TitleText_Tier3.color = COLOR_DISABLED;
        }

        // TIER4
        m_TitleText_Tier4.text = GetTierTitle(4, baseSkill_id);
        if(baseSkillLv >= 10)
        {
            m_TitleText_Tier4.color = COLOR_ENABLED;
        }
        else
        {
            m_TitleText_Tier4.color = COLOR_DISABLED;
        }
    }

    // ゲージ描画更新
    private void Update_BaseSkillLvFill()
    {
        // The fill is level/10 plus 0.15, less 0.015 per level from level 3 up. Level 0 gives
        // 0.15, level 2 gives 0.35, level 5 gives 0.575 and level 10 gives 1.0.
        float skillLvFill = m_BaseSkillLv / 10.0f;
        skillLvFill += 0.15f;
        if(m_BaseSkillLv > 2)
        {
            skillLvFill -= 0.015f * m_BaseSkillLv;
        }
        m_BaseSkillLvFill.fillAmount = skillLvFill;
    }

}
