/*
 * Shows or hides the button that opens the shortcut-move menu, and the menu panel itself, by
 * setting alpha and raycast blocking on CanvasGroups. Update re-checks every frame outside map
 * loading, map change and ADV steps. A battle map hides both; scenario flag 8 shows the button;
 * while flag 57 is set and flag 59 is not, the button is held hidden. isOpenedTopButton records
 * the button state so it is opened only once. Clicking the button switches UIManager to the
 * SHORTCUT_MOVE mode.
 */
using UnityEngine;

/// <summary>
/// ショートカットボタンの制御
/// </summary>
public class ShortcutMove_Top : MonoBehaviour
{
    private MapManager MapManager;
    private GameManager GameManager;
    private UIManager UIManager;

    [SerializeField] private GameObject ShortcutMoveUI = default;

    /// <summary>
    /// Mirrors the button's CanvasGroup state; OpenTopButton and CloseTopButton both keep it in
    /// step.
    /// </summary>
    private bool isOpenedTopButton;

    // Start is called before the first frame update
    void Start()
    {
        MapManager = SingletonMonoBehaviour<MapManager>.Instance;
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;

        CloseTopButton();
        // Both start hidden, so neither shows before Update has checked the flags.
        CloseMainUI();
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.IsNowMapLoading()
        || GameManager.GetGameStep() == Common.DEFINE.GAME_STEP.GAME_MAPCHANGE
        || GameManager.GetGameStep() == Common.DEFINE.GAME_STEP.ADV_START
        || GameManager.GetGameStep() == Common.DEFINE.GAME_STEP.ADV_MAIN
        || GameManager.GetGameStep() == Common.DEFINE.GAME_STEP.ADV_END)
        {
            return;
        }

        bool isOpenButton = false;
        bool isCloseButton = false;

        if (MapManager.IsBattleMap() == true)
        {
            // On a battle map, the button and the menu panel are both hidden on every frame that
            // passes the guard above.
            isCloseButton = true;
        }
        else
        {
            if (GameManager.GetScenarioFlagState(8) == true
                && isOpenedTopButton == false)
            {
                isOpenButton = true;
            }

            // This check runs after the flag 8 check and overrides it. Example: with flags 8 and
            // 57 set and 59 clear, nothing opens and a visible button is closed. Once flag 59 is
            // set, the next frame reopens the button if flag 8 holds.
            if (GameManager.GetScenarioFlagState(57) == true
                && GameManager.GetScenarioFlagState(59) == false)
            {
                isOpenButton = false;
                if (isOpenedTopButton == true)
                {
                    // 戻るとき用
                    isCloseButton = true;
                }
            }
        }

        if (isOpenButton == true)
        {
            OpenTopButton();
        }

        if (isCloseButton == true)
        {
            CloseTopButton();
            CloseMainUI();
        }
    }

    /// <summary>
    /// ショートカット移動を開くためのボタンが表示される
    /// </summary>
    private void OpenTopButton()
    {
        // Needs a CanvasGroup on this same object; it is looked up again on each call, not cached.
        var cg = GetComponent<CanvasGroup>();
        cg.alpha = 1;
        cg.blocksRaycasts = true;
        isOpenedTopButton = true;
    }

    /// <summary>
    /// ショートカット移動を開くためのボタンが非表示になる
    /// </summary>
    private void CloseTopButton()
    {
        var cg = GetComponent<CanvasGroup>();
        cg.alpha = 0;
        cg.blocksRaycasts = false;
        isOpenedTopButton = false;
    }

    /// <summary>
    /// ショートカット移動するマップを選ぶUIをひらく
    /// </summary>
    public void OpenMainUI()
    {
        var cg = ShortcutMoveUI.GetComponent<CanvasGroup>();
        cg.alpha = 1;
        cg.blocksRaycasts = true;
    }

    /// <summary>
    /// ショートカット移動するマップを選ぶUIをとじる
    /// </summary>
    public void CloseMainUI()
    {
        var cg = ShortcutMoveUI.GetComponent<CanvasGroup>();
        cg.alpha = 0;
        cg.blocksRaycasts = false;
    }

    /// <summary>
    /// ボタンを押したときのコールバック
    /// </summary>
    public void OnClickTopButton()
    {
        UIManager.ChangeUIMode(Common.DEFINE.UI_MODE.SHORTCUT_MOVE);
    }
}
