/*
 * Runs the gallery scene. Start caches the singletons and runs Init, which waits for
 * GalleryManager and both UI_Gallery panels to finish their data set-up. Init grants the clear
 * bonus if any save slot records a cleared difficulty, opens the panel chosen by Mode, loads
 * Game_Adv additively if it is not already loaded, then fades in with music and sets IsEndInit.
 * Update disables clicks on the gallery whenever AdvDirectManager reports a gallery scene running
 * and re-enables them afterwards. ModeChange swaps the visible panel. OnClickReturn locks input,
 * stops Update's toggling and fades out into the title scene.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using static Common.DEFINE;
using Common;

public class Gallery_Main : MonoBehaviour
{
    // 定数
    private const float EXIT_SCENE_FADE_TIME = 0.5f;
    
    /// <summary>
    /// Chooses which panel Init opens first and is overwritten by ModeChange. A value other than
    /// SCENE_REPLAY or CG_VIEW opens neither panel.
    /// </summary>
    public GALLERY_MODE Mode;
    /// <summary>
    /// Becomes true only on the last step of Init, after the fade-in and music have started.
    /// </summary>
    public bool IsEndInit;

    /// <summary>
    /// Once set, Update returns early, so the input lock applied in OnClickReturn is not undone by
    /// Update's raycast toggle.
    /// </summary>
    private bool isReturnToTitle;

    [SerializeField] UI_Gallery UI_CGView;
    [SerializeField] UI_Gallery UI_SceneReplay;
    [SerializeField] CanvasGroup mainCanvasGroup;

    private FadeManager FadeManager;
    private AudioManager AudioManager;
    private AdvDirectManager AdvDirectManager;
    private GameManager GameManager;
    private GalleryManager GalleryManager;

    private void Start()
    {
        FadeManager = FadeManager.Instance;
        AudioManager = AudioManager.Instance;
        AdvDirectManager = AdvDirectManager.Instance;
        GameManager = GameManager.Instance;
        GalleryManager = GalleryManager.Instance;

        FadeManager.SetColor(Color.black);
        StartCoroutine(Init());
    }

    private void Update()
    {
        // タイトルに戻った後は処理を行わない
        if (isReturnToTitle)
        {
            return;
        }

        // 各種ウィンドウコントローラ更新
        if (AdvDirectManager.IsRunningGalleryAdv &&
            mainCanvasGroup.blocksRaycasts == true)
        {
            mainCanvasGroup.blocksRaycasts = false;
        }
        else if (!AdvDirectManager.IsRunningGalleryAdv &&
            mainCanvasGroup.blocksRaycasts == false)
        {
            mainCanvasGroup.blocksRaycasts = true;
        }
    }

    // 初期化処理
    IEnumerator Init()
    {
        // ギャラリー情報の読み込みが終わるまで待機
        while (!GalleryManager.IsEndInit)
        {
            yield return null;
        }

        // データ更新開始処理が終わるまで待機
        while (!GalleryManager.IsEndStart)
        {
            yield return null;
        }

        // クリア特典の解禁確認と実行
        if (IsClearBonusUnlock())
        {
            ExecClearBonusUnlock();
        }

        // Gallery_SceneReplayのデータ更新処理が終わるまで待機
        while (!UI_SceneReplay.IsEndSetData)
        {
            yield return null;
        }

        // Gallery_CGViewのデータ更新処理が終わるまで待機
        while (!UI_CGView.IsEndSetData)
        {
            yield return null;
        }

        // モードごとの最初の画面を開く
        switch (Mode)
        {
            case GALLERY_MODE.SCENE_REPLAY:
                UI_SceneReplay.Open();
                break;
            case GALLERY_MODE.CG_VIEW:
                UI_CGView.Open();
                break;
        }

        // シーンを加算表示で読み込む
        var first_adv_scene = SceneManager.GetSceneByName("Game_Adv");
        // The scene is looked up by name. If Game_Adv is already loaded, the additive load and its
        // wait are skipped.
        if (!first_adv_scene.isLoaded)
        {
            // Game_Advシーンが既にある場合は表示しない
            SceneManager.LoadSceneAsync("Game_Adv", LoadSceneMode.Additive);
            // The AsyncOperation returned by the load is not kept, so completion is detected by
            // polling the scene's isLoaded each frame.
            while (!SceneManager.GetSceneByName("Game_Adv").isLoaded)
            {
                yield return null;
            }
        }
        // Pauses half the fade time, 0.25 s, before fading in.
        yield return new WaitForSeconds(EXIT_SCENE_FADE_TIME / 2);

        // 以降の処理
        FadeManager.FadeIn(EXIT_SCENE_FADE_TIME);
        AudioManager.PlayBGM("BGM2000", 1.8f);
        IsEndInit = true;
    }

    //
    // ボタン系処理
    //

    // モードチェンジ処理
    //   mode: 表示するギャラリーのモード
    public void ModeChange(GALLERY_MODE mode)
    {
        Mode = mode;

        // Opens the chosen panel and closes the other, so only one panel is visible. An unlisted
        // mode changes Mode but leaves both panels as they are.
        switch (mode)
        {
            case GALLERY_MODE.SCENE_REPLAY:
                UI_SceneReplay.Open();
                UI_CGView.Close();
                break;
            case GALLERY_MODE.CG_VIEW:
                UI_CGView.Open();
                UI_SceneReplay.Close();
                break;
        }
    }

    // 「戻る」ボタンを押したときの処理
    public void OnClickReturn()
    {
        AudioManager.PlaySE("SE0000");   // 決定SE

        // 誤操作防止
        mainCanvasGroup.blocksRaycasts = false;

        // シーン終了
        isReturnToTitle = true;
        // Sets isReturnToTitle before the exit coroutine starts, so Update stops on the next frame
        // and the input stays locked.
        StartCoroutine(ExitScene());
    }

    private IEnumerator ExitScene()
    {
        FadeManager.SetColor(Color.black);
        FadeManager.FadeOut(EXIT_SCENE_FADE_TIME);


        // Waits the 0.5 s fade-out so the screen is black before the title scene loads.
        yield return new WaitForSeconds(EXIT_SCENE_FADE_TIME);

        var ao = SceneManager.LoadSceneAsync("Title");
        while (ao.progress < 0.9f)
        {
            yield return null;
        }
        ao.allowSceneActivation = true;
    }

    /// <summary>
    /// Checks save slots 0 through 11 in order, skipping empty slots, and returns true at the first
    /// true entry in any slot's clearedGameDiff. It returns false when no slot has data or no entry
    /// is true.
    /// </summary>
    private bool IsClearBonusUnlock()
    {
        // 特典の解禁条件 : いずれかの難易度で1度でもクリアしている場合解禁条件true

        // クリアデータ数実行
        for (int idx = 0; idx < 12; idx++)
        {
            // データがあるか
            if (!GameManager.IsSaveDataExists(idx))
            {
                continue;
            }

            // クリアフラグ確認
            var save = GameManager.GetSaveData(idx);
            // A single cleared difficulty in a single slot is enough to return true.
            foreach (var isCleared in save.clearedGameDiff)
            {
                // ひとつでも解禁条件を満たしていたらtrueを返す
                if (isCleared)
                {
                    return true;
                }
            }
        }

        // 解禁条件を満たしているデータがなければfalse
        return false;
    }

    //
    // ギャラリー解禁処理
    //

    /// <summary>
    /// クリア特典の獲得
    /// </summary>
    private void ExecClearBonusUnlock()
    {
        // CGView
        GalleryManager.UnlockCGView(20);    // おまけ
        // With entry 20 above, this unlocks CG entries 20 through 39 as one contiguous run.
        // Changing this list changes what the clear bonus grants.
        GalleryManager.UnlockCGView(21);    // サービスイラスト
        GalleryManager.UnlockCGView(22);    // 合間
        GalleryManager.UnlockCGView(23);    // ED分岐後イメージ
        GalleryManager.UnlockCGView(24);    // キャラクター設定
        GalleryManager.UnlockCGView(25);
        GalleryManager.UnlockCGView(26);
        GalleryManager.UnlockCGView(27);
        GalleryManager.UnlockCGView(28);
        GalleryManager.UnlockCGView(29);
        GalleryManager.UnlockCGView(30);    // 周辺地図
        GalleryManager.UnlockCGView(31);    // スクリーンショット
        GalleryManager.UnlockCGView(32);
        GalleryManager.UnlockCGView(33);
        GalleryManager.UnlockCGView(34);
        GalleryManager.UnlockCGView(35);
        GalleryManager.UnlockCGView(36);
        GalleryManager.UnlockCGView(37);    // THE ENDイメージ
        GalleryManager.UnlockCGView(38);
        GalleryManager.UnlockCGView(39);    // EDイメージ

        // SceneReplay
        GalleryManager.UnlockReplay(36);    // 9.Welcome to the secret base.(NO.5)
        GalleryManager.UnlockReplay(37);    // 10.two days ago. (NO.1)
        GalleryManager.UnlockReplay(38);    // 10.two days ago. (NO.2)
        GalleryManager.UnlockReplay(39);    // 10.two days ago. (NO.3)
        GalleryManager.UnlockReplay(40);    // 10.two days ago. (NO.4)
        GalleryManager.UnlockReplay(41);    // 10.two days ago. (NO.5)
        GalleryManager.UnlockReplay(42);    // 10.two days ago. (NO.6)
        GalleryManager.UnlockReplay(43);    // 11.Rite of spring. (NO.1)
        GalleryManager.UnlockReplay(44);    // 11.Rite of spring. (NO.2)
        GalleryManager.UnlockReplay(45);    // 11.Rite of spring. (NO.3)
        GalleryManager.UnlockReplay(46);    // 12.idle talk. (NO.1)
        GalleryManager.UnlockReplay(47);    // 12.idle talk. (NO.2)
        GalleryManager.UnlockReplay(48);    // 12.idle talk.(gem story)(NO.1)
        GalleryManager.UnlockReplay(49);    // 12.idle talk.(gem story)(NO.2)
        GalleryManager.UnlockReplay(50);    // 12.idle talk.(gem story)(NO.3)
        GalleryManager.UnlockReplay(51);    // 12.idle talk.(gem story)(NO.4)
        GalleryManager.UnlockReplay(52);    // 12.idle talk.(gem story)(NO.5)
        GalleryManager.UnlockReplay(53);    // 12.idle talk.(gem story)(NO.6)
        GalleryManager.UnlockReplay(54);    // 12.idle talk. (NO.3)
        // The unlocks above are persisted only by the SaveGalleryData call that follows, so it
        // must stay after the last unlock.
        GalleryManager.UnlockReplay(55);    // 12.idle talk. (NO.4)

        // 記録
        GalleryManager.SaveGalleryData();
    }
}
