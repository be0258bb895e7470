/*
 * Displays one save slot in the data menu and routes its buttons. The parent menu clones the entry
 * and starts SetData as a coroutine. SetData hides the slot, waits until Start has fetched the
 * managers, reads the slot's save if one exists, and loads that character's hover animation from
 * its asset bundle. Only then does it draw the texts and show the slot. Update_Draw fills play
 * time, act, map, difficulty, round count, levels and date from the save, or shows the empty-slot
 * text. Clicks either load the game or ask the parent UI_DataMenuPrefab to open a confirm dialog
 * for this slot index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// データメニューの１エントリー
/// </summary>
public class UI_DataMenuEntry : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
   [SerializeField] private Text m_IndexTxt = default;
   [SerializeField] private Image m_CharacterImg = default;
   [SerializeField] private Button m_LoadButton = default;
   [SerializeField] private GameObject m_ReNewGameObj = default;
   [SerializeField] private GameObject m_DeleteDataObj = default;
   [SerializeField] private Text m_PlayTimeTxt = default;
   [SerializeField] private Text m_ActTxt = default;
   [SerializeField] private Text m_MapNameTxt = default;
   [SerializeField] private Text m_DiffTxt = default;
   [SerializeField] private Text m_RoundCountTxt = default;
   [SerializeField] private Text m_CharacterLvTxt = default;
   [SerializeField] private Text m_DateTxt = default;
   /// <summary>
   /// Shown only for a slot with no save.
   /// </summary>
   [SerializeField] private Text m_EmptyDataTxt = default;

    private CharacterManager CharacterManager;
    private AnimationManager AnimationManager;
    private UIManager UIManager;
    private GameManager GameManager;
    private MapManager MapManager;
    private ConfigManager ConfigManager;
    private AudioManager AudioManager;

    /// <summary>
    /// 自分が動作するシーンのスクリプト
    /// </summary>
    private Title_Main m_TitleMain;

    /// <summary>
    /// trueで初期化終了
    /// </summary>
    private bool m_IsEndInit;

    /// <summary>
    /// マウスカーソルがボタン上にある時、Play
    /// </summary>
    private AnimationClip m_AnimacionClip;
    /// <summary>
    /// Plays m_AnimacionClip while the cursor is over the entry. The clip stays null for empty
    /// slots or when no bundle was returned, and the pointer handlers then do nothing.
    /// </summary>
    [SerializeField] private SimpleAnimator m_SimpleAnimator = default;

    /// <summary>
    /// データのインデックス番号
    /// </summary>
    private int m_Index;

    /// <summary>
    /// セーブ かロード
    /// </summary>
    private Common.DEFINE.DATAMENU_MODE m_Mode;

    /// <summary>
    /// ロードじゃない場合はnull
    /// </summary>
    private Common.SaveData? m_SaveData = null;

    /// <summary>
    /// 親のスクリプト
    /// </summary>
    private UI_DataMenuPrefab m_UIDataMenuPrefab;

    // Start is called before the first frame update
    void Start()
    {
        CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
        AnimationManager = SingletonMonoBehaviour<AnimationManager>.Instance;
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        MapManager = SingletonMonoBehaviour<MapManager>.Instance;
        ConfigManager = SingletonMonoBehaviour<ConfigManager>.Instance;
        AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;

        // Requires an object tagged SceneScript_Main that carries Title_Main; OnClick_Select uses
        // it to leave the title scene.
        m_TitleMain = GameObject.FindGameObjectWithTag("SceneScript_Main").GetComponent<Title_Main>();

        // 親のスクリプト設定
        m_UIDataMenuPrefab = GetComponentInParent<UI_DataMenuPrefab>();

        // Set last, after every manager is fetched, because SetData waits on this flag before
        // touching GameManager and the others.
        m_IsEndInit = true;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 描画更新
    /// </summary>
    private void Update_Draw()
    {
        // Slots are 0-based internally and shown 1-based: index 0 is labelled with text 331
        // followed by 1.
        int indexViewNumber = m_Index + 1;

        m_IndexTxt.text = UIManager.GetUIText(331,
                                    Common.DEFINE.LANG_SETTING.NONE) + " " + indexViewNumber;

        // Non-null only when SetData found a save for this slot.
        if (m_SaveData != null)
        {
            m_EmptyDataTxt.enabled = false;

            m_CharacterImg.enabled = true;
            m_LoadButton.interactable = true;

            // ロードモードだったら再スタートとデータ削除は押せない
            if (m_Mode == Common.DEFINE.DATAMENU_MODE.LOAD)
            {
                m_ReNewGameObj.SetActive(false);
                m_DeleteDataObj.SetActive(false);
            }
            else
            {
                m_ReNewGameObj.SetActive(true);
                m_DeleteDataObj.SetActive(true);
            }

            m_PlayTimeTxt.enabled = true;
            m_PlayTimeTxt.text = UIManager.GetUIText(334,
                                Common.DEFINE.LANG_SETTING.NONE) + " ";
            m_PlayTimeTxt.text += GetPlayTimeString(m_SaveData.Value.playTime);

            m_ActTxt.enabled = true;
            bool isEnding = false;
            int actNumber = 1;

            // Each later flag overrides the earlier one, so the act is that of the last set flag
            // in this order; with none set it stays 1. The flags array must hold at least 121
            // entries for the read at index 120 below.
            if (m_SaveData.Value.scenarioFlags[68])
            {
                // 2章
                actNumber = 2;
            }
            if (m_SaveData.Value.scenarioFlags[89])
            {
                // 3章
                actNumber = 3;
            }
            if (m_SaveData.Value.scenarioFlags[105])
            {
                // 4章
                actNumber = 4;
            }
            // Flag 120 takes precedence over the act number: the act text becomes text 603 in cyan
            // at size 18, and the map name is hidden.
            if (m_SaveData.Value.scenarioFlags[120])
            {
                isEnding = true;
            }

            if (isEnding)
            {
                m_ActTxt.text = UIManager.GetUIText(603,
                                            Common.DEFINE.LANG_SETTING.NONE);
                m_ActTxt.color = new Color32(128, 255, 255, 255);
                m_ActTxt.fontSize = 18;
            }
            else
            {
                m_ActTxt.text = UIManager.GetUIText(335,
                                            Common.DEFINE.LANG_SETTING.NONE) + actNumber;
            }

            m_MapNameTxt.enabled = true;
            if (isEnding)
            {
                m_MapNameTxt.enabled = false;
            }
            else
            {
                int mapID = m_SaveData.Value.currentMapID;
                m_MapNameTxt.text = MapManager.GetMapName(mapID,
                            Common.DEFINE.LANG_SETTING.NONE);
            }

            m_DiffTxt.enabled = true;
            m_DiffTxt.text = UIManager.GetUIText(350,
                                        Common.DEFINE.LANG_SETTING.NONE);
            m_DiffTxt.text += UIManager.GetDiffName(m_SaveData.Value.gameDiff,
                                            Common.DEFINE.LANG_SETTING.NONE);

            m_RoundCountTxt.enabled = true;
            // JP and ZH_CN put the count before text 360, and EN puts it after. For any other
            // language, the text is left as it was.
            switch (SingletonMonoBehaviour<ConfigManager>.Instance.Language)
            {
                case Common.DEFINE.LANG_SETTING.JP:
                    m_RoundCountTxt.text = m_SaveData.Value.roundCount +
                        UIManager.GetUIText(360,
                                        Common.DEFINE.LANG_SETTING.NONE);
                    break;
                case Common.DEFINE.LANG_SETTING.EN:
                    m_RoundCountTxt.text =
                        UIManager.GetUIText(360,
                                        Common.DEFINE.LANG_SETTING.NONE)
                        + m_SaveData.Value.roundCount;
                    break;
                case Common.DEFINE.LANG_SETTING.ZH_CN:
                    m_RoundCountTxt.text = m_SaveData.Value.roundCount +
                        UIManager.GetUIText(360,
                                        Common.DEFINE.LANG_SETTING.NONE);
                    break;
            }

            m_CharacterLvTxt.enabled = true;
            // playerLv must hold at least two entries: index 0 is labelled with text 1 and index 1
            // with text 2, one per line.
            m_CharacterLvTxt.text = UIManager.GetUIText(1,
                            Common.DEFINE.LANG_SETTING.NONE);
            m_CharacterLvTxt.text += " Lv." + m_SaveData.Value.playerLv[0];
            m_CharacterLvTxt.text += "\n";

            m_CharacterLvTxt.text += UIManager.GetUIText(2,
                                Common.DEFINE.LANG_SETTING.NONE);
            m_CharacterLvTxt.text += " Lv." + m_SaveData.Value.playerLv[1];

            m_DateTxt.enabled = true;
            // EN shows month/day/year, while JP and ZH_CN show year/month/day. The 24-hour time is
            // always appended on a second line.
            switch (ConfigManager.Language)
            {
                case Common.DEFINE.LANG_SETTING.JP:
                    m_DateTxt.text = m_SaveData.Value.dateTime.ToString("yyyy/MM/dd");
                    break;
                case Common.DEFINE.LANG_SETTING.EN:
                    m_DateTxt.text = m_SaveData.Value.dateTime.ToString("MM/dd/yyyy");
                    break;
                case Common.DEFINE.LANG_SETTING.ZH_CN:
                    m_DateTxt.text = m_SaveData.Value.dateTime.ToString("yyyy/MM/dd");
                    break;
            }
            m_DateTxt.text += "\n";
            m_DateTxt.text += m_SaveData.Value.dateTime.ToString("HH:mm:ss");
        }
        else
        {
            m_EmptyDataTxt.enabled = true;

            m_CharacterImg.enabled = false;

            // An empty slot stays selectable in SAVE mode, where a click opens the slot-choice
            // dialog, but not in LOAD mode.
            switch (m_Mode)
            {
                case Common.DEFINE.DATAMENU_MODE.SAVE:
                    m_LoadButton.interactable = true;
                    break;
                case Common.DEFINE.DATAMENU_MODE.LOAD:
                    m_LoadButton.interactable = false;
                    break;
            }

            m_ReNewGameObj.SetActive(false);
            m_DeleteDataObj.SetActive(false);

            m_PlayTimeTxt.enabled = false;

            m_ActTxt.enabled = false;

            m_MapNameTxt.enabled = false;

            m_DiffTxt.enabled = false;

            m_RoundCountTxt.enabled = false;

            m_CharacterLvTxt.enabled = false;

            m_DateTxt.enabled = false;
        }
    }

    /// <summary>
    /// データをロードして各表示を行う
    /// </summary>
    /// <param name="index">インデックス番号</param>
    /// <param name="mode">データモード</param>
    /// <returns></returns>
    public IEnumerator SetData(int index, Common.DEFINE.DATAMENU_MODE mode)
    {
        // Kept invisible and unclickable until Update_Draw has run, so the template's contents
        // never show or take clicks.
        var cg = GetComponent<CanvasGroup>();
        cg.alpha = 0;
        cg.blocksRaycasts = false;

        // The coroutine starts right after Instantiate, before this object's Start has run, so the
        // manager fields are still null until this flag is set.
        while (m_IsEndInit == false)
        {
            yield return null;
        }

        if (GameManager.IsSaveDataExists(index) == true)
        {
            Common.SaveData _data = GameManager.GetSaveData(index);

            int savePlayerID = _data.player_id;
            string chara_Name = CharacterManager.GetSpriteName(savePlayerID);
            // Example: a sprite name X gives the clip name UI_X_SET_DL.
            string animClipName = "UI_" + chara_Name + "_SET_DL";

            // The character animation list must be built before GetCharAnimBundle is asked for
            // this character's bundle.
            while (AnimationManager.IsCreatedCharAnimList() == false)
            {
                yield return null;
            }

            AssetBundle bundle = AnimationManager.GetCharAnimBundle(savePlayerID);

            // With no bundle, the slot still shows its save data, only without a hover animation.
            if (bundle != null)
            {
                AssetBundleRequest areq = bundle.LoadAssetAsync(animClipName, typeof(AnimationClip));
                while (areq.isDone == false)
                {
                    yield return null;
                }
                // ロードしたアニメーションデータを登録
                m_AnimacionClip = (AnimationClip)areq.asset;

                // アニメーションを止める
                StopAnim();
            }
            // Assigned after the clip load, so m_SaveData stays null while the coroutine waits. A
            // slot with no save leaves it null and draws as empty.
            m_SaveData = _data;
        }

        // Stored before Update_Draw, which reads both.
        m_Index = index;
        m_Mode = mode;
        Update_Draw();

        cg.alpha = 1;
        cg.blocksRaycasts = true;
    }

    /// <summary>
    /// ボタン押した時
    /// </summary>
    public void OnClick_Select()
    {
        switch (m_Mode)
        {
            case Common.DEFINE.DATAMENU_MODE.SAVE:
                // Saving writes nothing here; the slot index goes to the dialog and is acted on
                // only when the dialog is confirmed.
                AudioManager.PlaySE("SE0000", 0f);
                // 上書き確認ダイアログ表示
                m_UIDataMenuPrefab.Open_Dialog(Common.DEFINE.UI_DIALOG_MODE.SELECT_NEWGAME_DATA, m_Index);
                break;
            case Common.DEFINE.DATAMENU_MODE.LOAD:
                // データをロード
                GameManager.ExecLoad(m_Index);

                // 周回クリア済みか
                bool isClearedRound = false;
                // Read from GameManager after ExecLoad, so this is flag 120 of the save just
                // loaded. When it is set, the slot is routed to the restart dialog instead of
                // loading into play.
                if (GameManager.GetScenarioFlagState(120))
                {
                    isClearedRound = true;
                }

                if (isClearedRound)
                {
                    // OnClick_ReNewGame plays the click sound itself, so this branch does not.
                    OnClick_ReNewGame();
                }
                else
                {
                    // ロードシーケンスへ移行
                    AudioManager.PlaySE("SE0000", 0f);

                    string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
                    // Only the Title scene starts a transition; in any other scene the save is
                    // loaded but no scene change starts here.
                    switch (sceneName)
                    {
                        case "Title":
                            // タイトルの場合
                            m_TitleMain.TransitionToGameMain();
                            break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// プレイ時間の文字列を返す
    /// </summary>
    /// <param name="playTime"></param>
    /// <returns></returns>
    private string GetPlayTimeString(float playTime)
    {
        string result = string.Empty;
        int hour = 0;
        int min = 0;

        // Takes off whole hours, then whole minutes, and truncates the seconds that remain.
        // Example: 3725.9 gives 1 hour and leaves 125.9, which gives 2 minutes and leaves 5.9, so
        // seconds are 5 and the result is 01:02:05.
        while (playTime >= 3600.0f)
        {
            playTime -= 3600.0f;
            hour++;
        }

        while (playTime >= 60.0f)
        {
            playTime -= 60.0f;
            min++;
        }

        int sec = (int)playTime;

        // Each field is zero-padded to at least two digits; hours of 100 or more print all their
        // digits.
        if (hour >= 10)
        {
            result += hour + ":";
        }
        else
        {
            result += "0" + hour + ":";
        }

        if (min >= 10)
        {
            result += min + ":";
        }
        else
        {
            result += "0" + min + ":";
        }

        if (sec >= 10)
        {
            result += sec;
        }
        else
        {
            result += "0" + sec;
        }
        return result;
    }

    /// <summary>
    /// 再スタートボタン押した時
    /// </summary>
    public void OnClick_ReNewGame()
    {
        AudioManager.PlaySE("SE0000", 0f);

        // The parent is looked up in Start and is null if no UI_DataMenuPrefab is above the entry;
        // the sound plays either way.
        if (m_UIDataMenuPrefab != null)
        {
            m_UIDataMenuPrefab.Open_Dialog(Common.DEFINE.UI_DIALOG_MODE.RENEWGAME_DATA, m_Index);
        }
    }

    /// <summary>
    /// データ削除ボタン押した時
    /// </summary>
    public void OnClick_DeleteData()
    {
        AudioManager.PlaySE("SE0000", 0f);

        if (m_UIDataMenuPrefab != null)
        {
            m_UIDataMenuPrefab.Open_Dialog(Common.DEFINE.UI_DIALOG_MODE.DELETE_DATA, m_Index);
        }
    }

    /// <summary>
    /// アニメーション開始
    /// </summary>
    private void PlayAnim()
    {
        m_SimpleAnimator.Play(m_AnimacionClip, 0.75f);
    }

    /// <summary>
    /// アニメーション止める
    /// </summary>
    private void StopAnim()
    {
        // Stops by playing the same clip with 0 as the second argument instead of 0.75. SetData
        // calls this once right after loading the clip.
        m_SimpleAnimator.Play(m_AnimacionClip, 0.00f);
    }

    /// <summary>
    /// ボタンにマウスがかかった時呼ばれる
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Skips slots with no loaded clip.
        if (m_AnimacionClip != null)
        {
            PlayAnim();
        }
    }

    /// <summary>
    /// Counterpart of OnPointerEnter: returns the animation to its stopped state when the cursor
    /// leaves.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        if (m_AnimacionClip != null)
        {
            StopAnim();
        }
    }
}
