/*
 * Plays the ending sequence. The screen fades in from black, the staff roll scrolls upward to
 * music, and a short pause follows. If the cleared difficulty warrants it, an unlock notice fades
 * in, and then the game loads the title scene. Start caches the manager singletons and shows only
 * the unlock image for the configured language, then hands control to the _Start coroutine, which
 * runs every later step in order. The scroll tween and the click check in _Start share
 * isEndStaffRoll. Either StaffRollEnd, called when the tween completes, or a mouse click sets it.
 * The UpdateTween_ methods are iTween onupdate callbacks that copy each tween value into a
 * CanvasGroup alpha.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using static Common.DEFINE;

public class Ending_Main : MonoBehaviour
{
    FadeManager FadeManager;
    AudioManager AudioManager;
    GameManager GameManager;
    UIManager UIManager;

    /// <summary>
    /// Set by StaffRollEnd or by a click in _Start, and read by the loop that waits for the roll to
    /// finish.
    /// </summary>
    bool isEndStaffRoll;
    [SerializeField] GameObject staffRollParent;
    [SerializeField] GameObject easterEggParent;
    [SerializeField] GameObject UnlockNewDiffParent;
    [SerializeField] Image UnlockDiffImageJP;
    [SerializeField] Image UnlockDiffImageEN;
    [SerializeField] Image UnlockDiffImageZHCN;
    [SerializeField] Text UnlockDiffTitle;
    [SerializeField] Text UnlockDiffDescription;

    void Start()
    {
        FadeManager = FadeManager.Instance;
        AudioManager = AudioManager.Instance;
        GameManager = GameManager.Instance;
        UIManager = UIManager.Instance;
        var configManager = ConfigManager.Instance;

        // All three images are turned off first, so at most the one matching Language is shown. A
        // language outside the three cases leaves every image hidden.
        UnlockDiffImageJP.enabled = false;
        UnlockDiffImageEN.enabled = false;
        UnlockDiffImageZHCN.enabled = false;
        switch (configManager.Language)
        {
            case LANG_SETTING.JP:
                UnlockDiffImageJP.enabled = true;
                break;
            case LANG_SETTING.EN:
                UnlockDiffImageEN.enabled = true;
                break;
            case LANG_SETTING.ZH_CN:
                UnlockDiffImageZHCN.enabled = true;
                break;
        }

        // Sets the fade colour to black before the coroutine starts, so the FadeIn and FadeOut in
        // _Start both use black.
        FadeManager.SetColor(Color.black);
        StartCoroutine(_Start());
    }

    void Update()
    {
        
    }

    IEnumerator _Start()
    {
        // 定数
        float fadeTime = 2f;
        // Length in seconds of the linear scroll. The roll travels from wherever it is placed to
        // local y 2480 over this time, so together they set the scroll speed.
        float staffRollTime = 104f;
        bool isEasterEgg = false;


        //
        // イントロ
        //
        yield return new WaitForSeconds(2f);

        AudioManager.PlayBGM("BGM1900", 1.8f);
        FadeManager.FadeIn(fadeTime);

        // iTween calls StaffRollEnd on this GameObject by name when the move completes, so
        // renaming that method silently breaks the end signal.
        iTween.MoveTo(staffRollParent, iTween.Hash(
            "y", 2480,
            "time", staffRollTime,
            "oncompletetarget", this.gameObject, "oncomplete", "StaffRollEnd",
            "EaseType", iTween.EaseType.linear,
            "isLocal", true
            ));
        // Checked once per frame, because GetKeyDown is true only on the frame a button goes down.
        // A click ends the wait, but the scroll tween itself keeps running behind the next steps.
        while (!isEndStaffRoll)
        {
            // エンドロール強制終了
            if (Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyDown(KeyCode.Mouse1))
            {
                isEasterEgg = false;
                isEndStaffRoll = true;
            }
            yield return null;
        }

        // An 8 second pause is counted down with Time.deltaTime after the roll ends. A left or
        // right click zeroes it so the sequence moves on at once.
        var easterEggWait = 8f;
        while (easterEggWait > 0f)
        {
            easterEggWait -= Time.deltaTime;
            if (Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyDown(KeyCode.Mouse1))
            {
                isEasterEgg = false;
                easterEggWait = 0f;
            }

            yield return null;
        }

        // おまけ演出 (エンドロール→おまけ演出クロスフェード)
        if (isEasterEgg)
        {
            yield return new WaitForSeconds(1f);

            iTween.ValueTo(
                this.gameObject,
                iTween.Hash(
                    "from", 1f,
                    "to", 0f,
                    "time", 1.5f,
                    "onupdate", "UpdateTween_StaffRollAlpha"
                )
            );
            iTween.ValueTo(
                this.gameObject,
                iTween.Hash(
                    "from", 0f,
                    "to", 1f,
                    "time", 1.5f,
                    "onupdate", "UpdateTween_EasterEggAlpha"
                )
            );

            yield return new WaitForSeconds(3.5f);

            iTween.ValueTo(
                this.gameObject,
                iTween.Hash(
                    "from", 1f,
                    "to", 0f,
                    "time", 1f,
                    "onupdate", "UpdateTween_EasterEggAlpha"
                )
            );

            yield return new WaitForSeconds(1f);
        }

        // BGMをフェードアウトさせます
        AudioManager.FadeOutBGM(0.6f);

        // クリアした難易度を取得します
        var clearDiff = GameManager.GameDiff;

        // 新難易度解禁フラグ
        bool isAnnounceNewDiff = false;

        // 新難易度の通知
        switch (clearDiff)
        {
            // EASY and NORMAL fall through to the same check.
            case GAME_DIFF.EASY:
            case GAME_DIFF.NORMAL:
                // 新難易度 "おとフェス" の解禁
                if (!GameManager.ClearedGameDiff[2])
                {
                    UnlockDiffTitle.text = UIManager.GetUIText(7000);
                    isAnnounceNewDiff = true;
                }
                break;
            case GAME_DIFF.NIGHTMARE:
                // 新難易度 "悪夢" の解禁
                if (!GameManager.ClearedGameDiff[3])
                {
                    // Same pattern for NIGHTMARE, checking entry 3 and using text id 7001. Any
                    // other difficulty shows no notice.
                    UnlockDiffTitle.text = UIManager.GetUIText(7001);
                    isAnnounceNewDiff = true;
                }
                break;
        }

        if (isAnnounceNewDiff)
        {
            // Raises the notice's CanvasGroup alpha from 0 to 1 over 1.5 s, then the 6 s wait
            // keeps it on screen before the final fade-out.
            iTween.ValueTo(
                this.gameObject,
                iTween.Hash(
                    "from", 0f,
                    "to", 1f,
                    "time", 1.5f,
                    "onupdate", "UpdateTween_NewDiffAlpha"
                )
            );

            yield return new WaitForSeconds(6f);
        }

        // エンディング終了演出
        FadeManager.FadeOut(fadeTime);
        // Waits the full fadeTime so the screen is black before the scene load begins.
        yield return new WaitForSeconds(fadeTime);

        //
        // タイトルへ戻る
        //
        var ao = SceneManager.LoadSceneAsync("Title");
        // While activation is off, Unity holds load progress at 0.9. Waiting for 0.9 and then
        // allowing activation switches scenes only after loading has finished.
        ao.allowSceneActivation = false;
        while (ao.progress < 0.9f)
        {
            yield return null;
        }
        ao.allowSceneActivation = true;
    }

    /// <summary>
    /// Target of the iTween oncomplete message, so it is called by name and has no direct callers.
    /// </summary>
    void StaffRollEnd()
    {
        isEndStaffRoll = true;
    }

    /// <summary>
    /// Looks up the CanvasGroup on every tween update, so staffRollParent must carry one. The same
    /// holds for the two methods below.
    /// </summary>
    void UpdateTween_StaffRollAlpha(float alpha)
    {
        var cg = staffRollParent.GetComponent<CanvasGroup>();
        cg.alpha = alpha;
    }

    void UpdateTween_EasterEggAlpha(float alpha)
    {
        var cg = easterEggParent.GetComponent<CanvasGroup>();
        cg.alpha = alpha;
    }

    void UpdateTween_NewDiffAlpha(float alpha)
    {
        var cg = UnlockNewDiffParent.GetComponent<CanvasGroup>();
        cg.alpha = alpha;
    }
}
