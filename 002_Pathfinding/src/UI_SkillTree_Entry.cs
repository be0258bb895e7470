/*
 * Shows one skill of the skill tree: its name, its level as base plus enhancement over the
 * learnable maximum, its icon tint, its MP cost or passive label, and a level-up button. The
 * creator must run the SetData coroutine. It waits until Start has fetched the manager singletons,
 * stores the skill ID and first level, and draws once. Only then does Update start working. From
 * then on, during the UI_MAIN step, Update compares the cached level and level-up flag with
 * SkillManager every frame and redraws when either differs. The level-up button spends skill
 * points and raises the level through GameManager, and the next Update picks up that change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// スキルツリーのエントリー
/// </summary>
public class UI_SkillTree_Entry : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Manager singletons are assigned in Start; SetData polls these fields until they are set, so
    /// it cannot draw before Start has run.
    /// </summary>
    GameManager GameManager;
    SkillManager SkillManager;
    UIManager UIManager;
    CharacterManager CharacterManager;
    AudioManager AudioManager;

    /// <summary>
    /// The level shown by the last draw; Update compares it with the live level to decide whether
    /// to redraw.
    /// </summary>
    int m_SkillID;
    int m_SkillLv;
    /// <summary>
    /// The last known level-up availability, written by both Update and Update_Draw from the same
    /// SkillManager query.
    /// </summary>
    bool m_IsPossibleLvup;
    /// <summary>
    /// While set, further redraw requests are dropped instead of running alongside the current one.
    /// </summary>
    bool m_IsRunningUpdateDraw;
    /// <summary>
    /// Stays false until SetData has finished its first draw, which keeps Update idle; ExecDestroy
    /// clears it again.
    /// </summary>
    bool m_IsEndSetData;

    [SerializeField] Text m_SkillName;
    [SerializeField] Image m_SkillIcon;
    [SerializeField] GameObject m_LvupButtonObj;

    readonly Color32 COLOR_NORMAL = new Color32(255, 255, 255, 255);    // スキルが解放されている色（白色）
    readonly Color32 COLOR_DISABLE = new Color32(96, 96, 96, 255);      // スキルが解放されていない色（灰色）
    /// <summary>
    /// Used for the name when the live level is above the level without this round's enhancement.
    /// </summary>
    readonly Color32 COLOR_ENHANCE = new Color32(255, 255, 128, 255);   // スキルがエンハンス中の色

    public int SkillID
    {
        get { return m_SkillID; }
    }

    public int SkillLv
    {
        get { return m_SkillLv; }
    }


    /// <summary>
    /// MonoBehaviourメソッド
    /// </summary>
    void Start()
    {
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        SkillManager = SingletonMonoBehaviour<SkillManager>.Instance;
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
        AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;

        // 初期時点では不表示
        this.GetComponent<CanvasGroup>().alpha = 0;
        // The entry stays invisible and ignores clicks until Update_Draw first reveals it, so it
        // never shows empty data.
        this.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }


    /// <summary>
    /// MonoBehaviourメソッド
    /// </summary>
    void Update()
    {
        // Changes are tracked only while the game is in the main UI step.
        if (GameManager.GetGameStep() != Common.DEFINE.GAME_STEP.UI_MAIN)
        {
            return;
        }

        if (!m_IsEndSetData)
        {
            return;
        }

        GameObject playerObj = CharacterManager.GetPlayerObject();

        // スキルLvの更新チェック
        if (m_SkillLv != SkillManager.GetSkillLv(m_SkillID, playerObj))
        {
            // Update_Draw overwrites m_SkillLv with the live level, so this check does not fire
            // again on the next frame.
            StartCoroutine(Update_Draw());
        }

        // LvUPボタン表示の更新チェック
        if (m_IsPossibleLvup != SkillManager.IsPlayerPossibleLvupSkill(m_SkillID))
        {
            // The new value is stored before redrawing; Update_Draw sets it once more from the
            // same query.
            m_IsPossibleLvup = SkillManager.IsPlayerPossibleLvupSkill(m_SkillID);
            StartCoroutine(Update_Draw());
        }
    }

    /// <summary>
    /// データ設定処理
    /// </summary>
    public IEnumerator SetData(int skill_id)
    {
        while (GameManager == null)
        {
            yield return new WaitForEndOfFrame();
        }

        while (SkillManager == null)
        {
            yield return new WaitForEndOfFrame();
        }

        while (UIManager == null)
        {
            yield return new WaitForEndOfFrame();
        }

        while (CharacterManager == null)
        {
            yield return new WaitForEndOfFrame();
        }

        // The player object is needed because the level is read per character.
        GameObject playerObj = CharacterManager.GetPlayerObject();

        // スキルIDの設定
        m_SkillID = skill_id;

        // 設定時点のスキルLvを記憶
        m_SkillLv = SkillManager.GetSkillLv(skill_id, playerObj);

        // 描画更新
        yield return StartCoroutine(Update_Draw());

        // データ設定完了
        m_IsEndSetData = true;
    }

    /// <summary>
    /// 描画更新
    /// </summary>
    IEnumerator Update_Draw()
    {
        if (m_IsRunningUpdateDraw)   // 処理中の場合は実施しない
        {
            yield break;
        }
        // Set before any drawing and cleared only at the end of whichever skill-type branch below
        // runs.
        m_IsRunningUpdateDraw = true;

        // プレイヤーのゲームオブジェクトを取得
        GameObject playerObj = CharacterManager.GetPlayerObject();

        // スキル名
        m_SkillName.text = string.Empty;
        // The name is written first; the level and cost text are appended after it.
        m_SkillName.text += SkillManager.GetSkillDispName(m_SkillID);

        // スキルの種類
        Common.DEFINE.SKILL_TYPE skill_type = SkillManager.GetSkillType(m_SkillID);

        // 通常のスキルの場合
        if (skill_type != Common.DEFINE.SKILL_TYPE.BASESKILL)
        {
            // Normal skills put the level and cost on a second line; base skills keep the level on
            // the name's line and stop after it.
            m_SkillName.text += "\n";    // 改行
        }

        // スキルLv
        int skillLv = SkillManager.GetSkillLv(m_SkillID, playerObj);

        // 習得可能な最大レベル
        int learnMaxSkillLv = SkillManager.GetLearnMaxSkillLv(m_SkillID);

        // 今回のLvAPで取得したエンハンスを除外したスキルLv
        var checkingSkillLv_NotEnhanced = GameManager.GetPlayerSkillLv_NotEnhanced(m_SkillID);

        // スキルLvがエンハンスされていない場合
        if (skillLv == checkingSkillLv_NotEnhanced)
        {
            // Example: live level 2, no enhancement, max 5 appends " Lv.2 / 5".
            m_SkillName.text += " Lv." + skillLv + " / " + learnMaxSkillLv;
        }
        // 今回のLvAPで習得できるエンハンス分が表示される場合
        else
        {
            // Example: live level 3, level without enhancement 2, max 5 gives enhance 1 and
            // appends " Lv.2+1 / 5".
            int enhance = skillLv - checkingSkillLv_NotEnhanced;
            m_SkillName.text += " Lv." + checkingSkillLv_NotEnhanced + "+" + enhance + " / " + learnMaxSkillLv;
        }

        // スキルアイコン
        m_SkillIcon.sprite = SkillManager.GetIconSprite(m_SkillID);

        // スキルLvに応じてスキルアイコンの不透明度を調整
        if (skillLv > 0) // スキルが解放されている場合
        {
            // Level 0 counts as locked and turns the icon and name grey; any positive level is
            // white, and the name turns yellow while an enhancement is shown.
            m_SkillIcon.color = COLOR_NORMAL;   // 白色に設定
            m_SkillName.color = COLOR_NORMAL;   // 白色に設定

            // エンハンスが表示される場合
            if (skillLv > checkingSkillLv_NotEnhanced)
            {
                m_SkillName.color = COLOR_ENHANCE;   // 黄色に設定
            }
        }
        else // スキルが解放されていない場合
        {
            m_SkillIcon.color = COLOR_DISABLE;  // 灰色に設定
            m_SkillName.color = COLOR_DISABLE;   // 灰色に設定
        }

        // 現在のスキルLvを更新
        m_SkillLv = skillLv;

        // このスキルのLvアップが可能な場合はLvUPボタン表示、それ以外は非表示
        if (SkillManager.IsPlayerPossibleLvupSkill(m_SkillID))
        {
            m_IsPossibleLvup = true;
            // Button visibility follows the same SkillManager query that Update watches.
            m_LvupButtonObj.SetActive(true);
        }
        else
        {
            m_IsPossibleLvup = false;
            m_LvupButtonObj.SetActive(false);
        }

        // 可視状態に設定
        this.GetComponent<CanvasGroup>().alpha = 1;
        // The first draw reveals the entry that Start hid.
        this.GetComponent<CanvasGroup>().blocksRaycasts = true;

        // スキルの種類が基本スキルの場合
        if (skill_type == Common.DEFINE.SKILL_TYPE.BASESKILL)
        {
            // Base skills end here without the cost or category text.
            m_IsRunningUpdateDraw = false;
        }
        // 通常のスキルの場合
        else
        {
            m_SkillName.text += "  ";    // スペース

            // スキルのカテゴリー別の描画更新
            switch (SkillManager.GetSkillCategory(m_SkillID))
            {
                case Common.DEFINE.SKILL_CATEGORY.ACTIVE:
                    {
                        // Active skills append UI text 1030, a space, then the current MP cost, or
                        // "---" while the level is 0; m_SkillLv was just set to the live level.
                        m_SkillName.text += UIManager.GetUIText(1030);  // スキルの発動MP
                        m_SkillName.text += " ";

                        // スキルが発動可能かを判定する為に現在のスキルのMP消費を取得
                        // スキルが使えない場合は "---" と表示
                        if (m_SkillLv > 0)
                        {
                            int costValue = SkillManager.GetMPCost(m_SkillID, playerObj);
                            m_SkillName.text += costValue;
                        }
                        else
                        {
                            m_SkillName.text += "---";  // スキルが使えない場合
                        }
                        break;
                    }
                case Common.DEFINE.SKILL_CATEGORY.PASSIVE:
                    {
                        // Passive skills append UI text 1031 only; any other category leaves just
                        // the two spaces.
                        m_SkillName.text += UIManager.GetUIText(1031);  // パッシブスキル
                    }
                    break;
            }

            m_IsRunningUpdateDraw = false;
        }
    }

    /// <summary>
    /// ポインターが入った
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        // The detail panel is searched for on every event and receives the level as of the last
        // draw.
        UI_SkillTree_Detail skillTreeDetail = GameObject.FindObjectOfType<UI_SkillTree_Detail>();

        // 表示処理
        skillTreeDetail.Open(m_SkillID, m_SkillLv);
    }

    /// <summary>
    /// ポインターが離れた
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        // Closes the same panel that OnPointerEnter opened.
        UI_SkillTree_Detail skillTreeDetail = GameObject.FindObjectOfType<UI_SkillTree_Detail>();

        // 消去処理
        skillTreeDetail.Close();
    }

    /// <summary>
    /// LvUPボタン押下時の処理
    /// </summary>
    public void OnClickLvUp()
    {
        //--------------------------
        // 今回のスキルLvを取得
        int checkingSkillLv_NotEnhanced = GameManager.GetPlayerSkillLv_NotEnhanced(m_SkillID);

        //--------------------------
        // スキルLvupに必要なスキルポイントを取得
        int needSkillPointValue = SkillManager.GetLvupNeedPoint(m_SkillID, checkingSkillLv_NotEnhanced);

        // スキルポイント消費
        GameManager.AddSkillPoint(needSkillPointValue * -1);

        //--------------------------
        // スキルLvUP
        GameManager.AddSkillLv(m_SkillID, 1);

        // SE再生
        AudioManager.PlaySE("SE0110");
    }

    /// <summary>
    /// オブジェクト破棄
    /// </summary>
    public void ExecDestroy()
    {
        // Cleared first so that Update stops querying the managers during the rest of the frame,
        // because Unity removes the object only at the end of the frame.
        m_IsEndSetData = false;

        // オブジェクト破棄
        Destroy(this.gameObject);
    }
}
