/*
 * Loads a map as a coroutine. LoadMap sets the fade to black, can show a loading screen, and runs
 * one-time scenario-flag work on the first load. It can also swap the requested map id for another
 * id. It then destroys every map child except one to keep, picks the BGM, loads the map prefab if
 * needed, rescans the pathfinding graph and adds the Game_UI and Game_Adv scenes. Update adds up
 * loading time while GameManager's loading flag is on. LoadMap uses that total to stretch the load
 * to at least half a second, then clears the flag, runs the main setup and hides the loading
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Pathfinding;

public class MapLoader : MonoBehaviour
{
    // 各種マネージャ
    private GameManager GameManager = null;
    private FadeManager FadeManager = null;
    private ParamManager ParamManager = null;
    private UIManager UIManager = null;
    private MapManager MapManager = null;
    private AudioManager AudioManager = null;
    private AdvDirectManager AdvDirectManager = null;
    private CharacterManager CharacterManager = null;

    /// <summary>経過時間のカウント</summary>
    private float m_CurrentLoadingTime = 0.0f;

    /// <summary>CanvasGroup</summary>
    [SerializeField]
    private CanvasGroup CanvasGroup = null;

    /// <summary>MapParent</summary>
    [SerializeField]
    private GameObject MapParent = null;

    /// <summary>LoadingScreen_Character</summary>
    [SerializeField]
    private LoadingScreen_Character LoadingCharacter = null;

    [SerializeField]
    private Game_Map_Main Game_Map_Main = null;
    // 初回ロード?
    private bool isFirstLoading = true;

    // =========================================================================
    /// <summary>
    /// シーン遷移直後に呼び出される
    /// </summary>
    void Awake()
    {
    }

    // =========================================================================
    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start()
    {
        // 各種マネージャ
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        FadeManager = SingletonMonoBehaviour<FadeManager>.Instance;
        ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        MapManager = SingletonMonoBehaviour<MapManager>.Instance;
        AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;
        AdvDirectManager = SingletonMonoBehaviour<AdvDirectManager>.Instance;
        CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;

        // LoadingCharacter
        LoadingCharacter.gameObject.SetActive(false);
    }

    // =========================================================================
    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
        // 処理中にローディングアニメーションがあればローディング時間
        if (this.GameManager.IsNowMapLoading() == true)
        {
            m_CurrentLoadingTime += Time.deltaTime;
        }
    }

    // =========================================================================
    public IEnumerator LoadMap(bool isLoadingScreen = true)
    {
        // Frees assets nothing references any more and empties iTween's static tween list, so the
        // previous map leaves nothing behind before new objects appear.
        this.UIManager.IsCancelQuitApp = false;
        UnityEngine.Resources.UnloadUnusedAssets();
        iTween.tweens.Clear();

        // ローディング時間のリセット
        m_CurrentLoadingTime = 0.0f;
        // While this flag is on, Update counts load time, and MapTile_Object and
        // MapTile_PointLight skip their updates.
        this.GameManager.SetNowMapLoading(true);
        // Sets the fade to opaque black. The end-of-frame wait lets that frame render before the
        // heavy work starts.
        this.FadeManager.SetColor(new Color32(0, 0, 0, 255));
        yield return new WaitForEndOfFrame();

        // ロード画面表示
        if (isLoadingScreen == true)
        {
            OpenScreen();
            PlayLoadingAnime();
        }

        // 初回ロード
        if (isFirstLoading == true)
        {
            // 対象のシナリオフラグが立っていれば終了
            for (int flagID = 54; flagID <= 132; flagID++)
            {
                // On the first load only, any set flag from 54 to 132 quits the application. The
                // yield break ends the coroutine even where Quit has no effect, as in the editor.
                if (this.GameManager.GetScenarioFlagState(flagID) == true)
                {
                    Application.Quit();
                    yield break;
                }
            }

            // 所持データ関係のアップデート
            GameManager.SetAppendData();

            // 宝物庫を踏んでいる？
            int ScenarioFlagID = 1022;
            // Flag 1022 is cleared on every first load.
            if (this.GameManager.GetScenarioFlagState(ScenarioFlagID) == true)
            {
                this.GameManager.SetScenarioFlag(ScenarioFlagID, false);
            }

            // ゲーム難易度によってシナリオフラグで管理
            ScenarioFlagID = 1021;
            // Flag 1021 is made to follow difficulty: set for NIGHTMARE and HELL, cleared for
            // every other value. Writes happen only when the state differs.
            switch (this.GameManager.GameDiff)
            {
                case Common.DEFINE.GAME_DIFF.NIGHTMARE:
                case Common.DEFINE.GAME_DIFF.HELL:
                    if (this.GameManager.GetScenarioFlagState(ScenarioFlagID) == false)
                    {
                        this.GameManager.SetScenarioFlag(ScenarioFlagID, true);
                    }
                    break;
                default:
                    if (this.GameManager.GetScenarioFlagState(ScenarioFlagID) == true)
                    {
                        this.GameManager.SetScenarioFlag(ScenarioFlagID, false);
                    }
                    break;
            }

            // This block runs once per MapLoader instance, not once per map change.
            isFirstLoading = false;
        }


        int loadMap_id = this.GameManager.LoadMapID;

        // =========================================================================
        // マップごとの補正処理・・・
        {
            // Turns true when flag 61 is set and flag 84 is not.
            bool isSetDarkMap = false;

            // ラスボスになるフラグ
            if (this.GameManager.GetScenarioFlagState(61) == true &&
                this.GameManager.GetScenarioFlagState(84) == false)
            {
                isSetDarkMap = true;
            }

            // Listed ids are swapped for their pair, for example 100 to 102 and 200 to 201. Any id
            // not listed loads unchanged.
            if (isSetDarkMap == true)
            {
                // 開始地点
                switch (loadMap_id)
                {
                    // 安息地（１層）
                    case 100:
                        loadMap_id = 102;
                        break;

                    case 110:
                        loadMap_id = 112;
                        break;

                    // 森の浅道（１層）
                    case 200:
                        loadMap_id = 201;
                        break;

                    case 210:
                        loadMap_id = 211;
                        break;

                    case 220:
                        loadMap_id = 221;
                        break;

                    case 230:
                        loadMap_id = 231;
                        break;

                    // 森の深層（１層）
                    case 240:
                        loadMap_id = 241;
                        break;

                    case 250:
                        loadMap_id = 251;
                        break;
                    case 260:
                        loadMap_id = 261;
                        break;
                    case 270:
                        loadMap_id = 271;
                        break;
                }
            }
        }

        // Parameters, prefab and BGM all follow the possibly swapped id. GameManager.CurrentMapID
        // is later set to that same id.
        Data_Map.Param loadMapParam = this.ParamManager.GetMapParam(loadMap_id);

        // =========================================================================

        // 新規のマップかどうか
        bool isNewMapLoading = true;

        // =========================================================================
        // 不要なマップの削除処理・・・
        foreach (Transform child in MapParent.transform)
        {
            // A child named like the target prefab is kept and the prefab load is skipped. Every
            // other child under MapParent is destroyed.
            if (child.gameObject.name == loadMapParam.prefabName)
            {
                isNewMapLoading = false;
                continue;
            }

            GameObject.Destroy(child.gameObject);
        }

        // =========================================================================
        // BGMの再生処理・・
        if (this.AdvDirectManager.IsGameBGMLock == false)
        {
            // BGM is left alone while the Adv manager locks game BGM. "NONE" means no track, and
            // the current BGM fades out instead.
            string bgmName = "NONE";
            bool is_ok = false;

            // 暗黒魔王に挑むフラグのチェック
            switch (loadMap_id)
            {
                // マリアがいる部屋まで
                case 1900:
                    // For the four ids in this switch, a flag pair with the first flag set and the
                    // second clear overrides the map's own BGM.
                    if (this.GameManager.GetScenarioFlagState(54) == true &&
                        this.GameManager.GetScenarioFlagState(55) == false)
                    {
                        is_ok = true;
                        bgmName = "BGM0500";
                    }
                    break;

                // 氷壁よりも手前
                case 2900:
                    if (this.GameManager.GetScenarioFlagState(82) == true &&
                        this.GameManager.GetScenarioFlagState(83) == false)
                    {
                        is_ok = true;
                        bgmName = "BGM0500";
                    }
                    break;

                // ５層の祭壇より手前
                case 3900:
                    if (this.GameManager.GetScenarioFlagState(101) == true &&
                        this.GameManager.GetScenarioFlagState(102) == false)
                    {
                        is_ok = true;
                        bgmName = "BGM0500";
                    }
                    break;

                // ６層のジュードがいる部屋
                case 4900:
                    if (this.GameManager.GetScenarioFlagState(111) == true &&
                        this.GameManager.GetScenarioFlagState(112) == false)
                    {
                        is_ok = true;
                        bgmName = "BGM0510";
                    }
                    break;
            }

            // 条件を満たしていない場合には・・・
            if (is_ok == false)
            {
                // With no override, MapManager supplies the BGM name for the id.
                bgmName = MapManager.GetBGMName(loadMap_id);
            }

            if (bgmName != "NONE")
            {
                AudioManager.PlayBGM(bgmName, 1.8f);
            }
            else
            {
                AudioManager.FadeOutBGM(1.8f);
            }
        }

        // =========================================================================
        // 新規マップの読み込み処理・・・
        if (isNewMapLoading == true)
        {
            // Loaded from Resources under Prefabs/Map. The instance is renamed from its "(Clone)"
            // name to the prefab name, so the keep-check above finds it on the next load.
            string loadMapName = loadMapParam.prefabName;
            string loadMapPath = "Prefabs/Map/" + loadMapName;

            ResourceRequest resReq = Resources.LoadAsync(loadMapPath);
            // Polls the async request once per frame instead of blocking the main thread.
            while (!resReq.isDone)
            {
                yield return new WaitForEndOfFrame();
            }

            GameObject map = Instantiate(resReq.asset) as GameObject;
            map.SetActive(true);
            map.name = loadMapName;
            map.transform.parent = this.MapParent.transform;
        }

        // The graph is rescanned on every load, even when the map was kept. Each scan step waits a
        // frame, so the loading animation keeps running.
        foreach (var progress in AstarPath.active.ScanAsync())
        {
            yield return new WaitForEndOfFrame();
        }

        // 現在のマップIDを更新
        this.GameManager.CurrentMapID = loadMap_id;

        // =========================================================================
        // Game_UIシーンが読み込まれていなかったら読み込む
        Scene ui_scene = SceneManager.GetSceneByName("Game_UI");
        // Each scene is added once and waited on until it is loaded. Later loads find it present
        // and skip it.
        if (ui_scene.isLoaded == false)
        {
            SceneManager.LoadSceneAsync("Game_UI", LoadSceneMode.Additive);
            while (!SceneManager.GetSceneByName("Game_UI").isLoaded)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        Scene adv_scene = SceneManager.GetSceneByName("Game_Adv");
        if (adv_scene.isLoaded == false)
        {
            SceneManager.LoadSceneAsync("Game_Adv", LoadSceneMode.Additive);
            while (!SceneManager.GetSceneByName("Game_Adv").isLoaded)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        {
            // Stretches the load to at least 0.5 s using the time Update counted. For example, 0.2
            // s elapsed waits 0.3 s, while 0.7 s elapsed gives a negative result and no wait.
            float waitTime = 0.5f - m_CurrentLoadingTime;

            if (waitTime > 0f)
            {
                yield return new WaitForSeconds(waitTime);
            }
        }

        // Cleared before main setup, so the map tiles that pause during loading run while
        // SetupMainProcess runs.
        this.GameManager.SetNowMapLoading(false);

        // The loading screen stays up until the setup coroutine finishes.
        yield return StartCoroutine(this.Game_Map_Main.SetupMainProcess());

        // ロード画面非表示
        EndLoadingAnime();
        // Runs even when isLoadingScreen was false, where it just sets alpha 0 and turns off
        // raycast blocking again.
        CloseScreen();
    }

    // =========================================================================
    /// <summary>
    /// CanvasGroup表示 (ロード画面表示)
    /// </summary>
    private void OpenScreen()
    {
        // Full alpha plus raycast blocking keeps clicks from reaching the game underneath during
        // the load.
        CanvasGroup.alpha = 1;
        CanvasGroup.blocksRaycasts = true;
    }

    // =========================================================================
    /// <summary>
    /// CanvasGroup非表示 (ロード画面非表示)
    /// </summary>
    private void CloseScreen()
    {
        CanvasGroup.alpha = 0;
        CanvasGroup.blocksRaycasts = false;
    }

    // =========================================================================
    /// <summary>
    /// アニメーション開始
    /// </summary>
    private void PlayLoadingAnime()
    {
        // The animation coroutine is hosted by this MapLoader, not by the character object.
        LoadingCharacter.gameObject.SetActive(true);
        StartCoroutine(LoadingCharacter.StartAnimation());
    }

    // =========================================================================
    /// <summary>
    /// アニメーション終了
    /// </summary>
    private void EndLoadingAnime()
    {
        // The character is deactivated first. The stop coroutine still starts, because this
        // MapLoader hosts it.
        LoadingCharacter.gameObject.SetActive(false);
        StartCoroutine(LoadingCharacter.StopAnimation());
    }

}
