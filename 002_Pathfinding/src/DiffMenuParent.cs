/*
 * Runs the difficulty-select panel opened from the data menu. Open refreshes each DiffMenuEntry
 * child and shows the panel. An entry click stores the choice in selectDiff and opens a
 * confirmation dialog. OK writes the difficulty, starting map, start position and any bonus money
 * into GameManager, then hands off to Title_Main. Panel and dialog are shown and hidden through
 * CanvasGroup alpha and blocksRaycasts, so their objects stay active while hidden and only stop
 * receiving clicks. selectDiff links OnClick_Entry, Open_Dialog and OnClick_Dialog_OK, so the
 * dialog's text and result depend on the last entry clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiffMenuParent : MonoBehaviour
{
    private AudioManager AudioManager;
    private UIManager UIManager;
    private GameManager GameManager;

    /// <summary>
    /// Saved in Open so that OnClick_Return can reopen the data menu in the same mode.
    /// </summary>
    private Common.DEFINE.DATAMENU_MODE dataMenuMode;
    private Common.DEFINE.UI_DIALOG_MODE dialogMode;

    /// <summary>
    /// Holds the enum's default value until an entry is clicked.
    /// </summary>
    private Common.DEFINE.GAME_DIFF selectDiff;

    [SerializeField]
    private Title_Main titleMain;

    [SerializeField]
    private UI_DataMenuParent dataMenuParent;
    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private Text dialogTxt;
    [SerializeField]
    private CanvasGroup dialogCanvasGrp;

    void Start()
    {
        AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;

        // Both the panel and the dialog start hidden, whatever their state in the scene.
        Close();
        Close_Dialog();
    }

    void Update()
    {

    }

    public void Open(Common.DEFINE.DATAMENU_MODE menuMode)
    {
        dataMenuMode = menuMode;

        DiffMenuEntry[] menuEntry;
        // Without the includeInactive flag, entries on inactive objects are skipped and keep their
        // previous look.
        menuEntry = GetComponentsInChildren<DiffMenuEntry>();

        foreach (DiffMenuEntry menu in menuEntry)
        {
            menu.SetData();
        }

        canvasGroup.alpha = 1f;
        canvasGroup.blocksRaycasts = true;
    }
    public void Close()
    {
        canvasGroup.alpha = 0f;
        canvasGroup.blocksRaycasts = false;
    }

    /// <summary>
    /// idx is the button's index, 0 to 3. Any other value leaves selectDiff unchanged but still
    /// opens the dialog for the previous choice.
    /// </summary>
    public void OnClick_Entry(int idx)
    {
        AudioManager.PlaySE("SE0000");

        switch (idx)
        {
            case 0:
                {
                    selectDiff = Common.DEFINE.GAME_DIFF.EASY;
                    break;
                }
            case 1:
                {
                    selectDiff = Common.DEFINE.GAME_DIFF.NORMAL;
                    break;
                }
            case 2:
                {
                    selectDiff = Common.DEFINE.GAME_DIFF.NIGHTMARE;
                    break;
                }
            case 3:
                {
                    selectDiff = Common.DEFINE.GAME_DIFF.HELL;
                    break;
                }
        }

        Open_Dialog(Common.DEFINE.UI_DIALOG_MODE.SELECT_DIFF);
    }

    public void OnClick_Return()
    {
        AudioManager.PlaySE("SE0000");

        dataMenuParent.Open(dataMenuMode);
        Close();
    }

    public void Open_Dialog(Common.DEFINE.UI_DIALOG_MODE mode)
    {
        // Cleared first so that a mode without a case below shows an empty dialog instead of stale
        // text.
        dialogTxt.text = string.Empty;

        switch (mode)
        {
            case Common.DEFINE.UI_DIALOG_MODE.SELECT_DIFF:
                {
                    string diffText = string.Empty;

                    switch (selectDiff)
                    {
                        case Common.DEFINE.GAME_DIFF.EASY:
                            {
                                diffText = UIManager.GetUIText(351);
                                break;
                            }
                        case Common.DEFINE.GAME_DIFF.NORMAL:
                            {
                                diffText = UIManager.GetUIText(352);
                                break;
                            }
                        case Common.DEFINE.GAME_DIFF.NIGHTMARE:
                            {
                                diffText = UIManager.GetUIText(353);
                                break;
                            }
                        case Common.DEFINE.GAME_DIFF.HELL:
                            {
                                diffText = UIManager.GetUIText(354);
                                break;
                            }
                    }

                    ConfigManager configManager = SingletonMonoBehaviour<ConfigManager>.Instance;
                    // Word order depends on the language. JP and ZH_CN build text 350, then the
                    // difficulty name, then text 410. EN builds text 410, then the name, then "?".
                    // Any other language leaves the dialog empty.
                    switch (configManager.Language)
                    {
                        case Common.DEFINE.LANG_SETTING.JP:
                            {
                                dialogTxt.text = UIManager.GetUIText(350);
                                dialogTxt.text += diffText;
                                dialogTxt.text += UIManager.GetUIText(410);
                                break;
                            }
                        case Common.DEFINE.LANG_SETTING.EN:
                            {
                                dialogTxt.text = UIManager.GetUIText(410);
                                dialogTxt.text += diffText + "?";
                                break;
                            }
                        case Common.DEFINE.LANG_SETTING.ZH_CN:
                            {
                                dialogTxt.text = UIManager.GetUIText(350);
                                dialogTxt.text += diffText;
                                dialogTxt.text += UIManager.GetUIText(410);
                                break;
                            }
                    }
                    break;
                }
            default:
                {
                    break;
                }
        }

        dialogMode = mode;

        dialogCanvasGrp.alpha = 1f;
        dialogCanvasGrp.blocksRaycasts = true;
    }
    public void Close_Dialog()
    {
        dialogCanvasGrp.alpha = 0f;
        dialogCanvasGrp.blocksRaycasts = false;
    }

    public void OnClick_Dialog_OK()
    {
        AudioManager.PlaySE("SE0000");

        // The difficulty is stored first, then the run is placed on map 0 at the start point
        // before the bonus money is applied.
        GameManager.GameDiff = selectDiff;

        GameManager.CurrentMapID = 0;
        Vector2 startPos = new Vector2(15.5f, 20f);     //スタート地点
        GameManager.SetPlayerState_Pos(startPos);

        // The bonus is added to the existing Money, not assigned: NIGHTMARE adds 1900 and HELL
        // adds 4900. Other difficulties add nothing.
        switch (selectDiff)     //難易度選択時のお小遣い
        {
            case Common.DEFINE.GAME_DIFF.NIGHTMARE:
                {
                    GameManager.Money += 1900;
                    break;
                }
            case Common.DEFINE.GAME_DIFF.HELL:
                {
                    GameManager.Money += 4900;
                    break;
                }
        }

        // The panel is hidden before the transition starts, so it does not stay over the next
        // screen.
        Close();
        titleMain.TransitionToGameMain();
    }
    public void OnClick_Dialog_Cancel()
    {
        AudioManager.PlaySE("SE0000");

        Close_Dialog();
    }
}
