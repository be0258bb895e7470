using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Common.DEFINE;
using UnityEngine.SceneManagement;

/// <summary>
/// タイトルRoot
/// </summary>
public class Title_Main : MonoBehaviour
{
  // ページ遷移まで待機する時間 (Sec.)
  private const float EXIT_SCENE_FADE_TIME = 0.5f;


  private FadeManager FadeManager = null;
  private UIManager UIManager = null;
  private GameManager GameManager = null;
  private MapManager MapManager = null;
  private AdvDirectManager AdvDirectManager = null;
  private AudioManager AudioManager = null;


  // フェードイン時間 (Sec.)
  [SerializeField]
  private float m_FadeTime = 0.0f;
  

  // フェードイン待機時間 (Sec.)
  [SerializeField]
  private float m_FadeDelay = 0.0f;


  // Tweenアニメ時間 (Sec.)
  [SerializeField]
  private float m_TweenTime = 0.0f;


  // Tweenアニメ待機時間 (Sec.)
  [SerializeField]
  private float m_TweenDelay = 0.0f;


  // マップオブジェクト
  [SerializeField]
  private GameObject m_Map = null;


  // メインビジュアルオブジェクト
  [SerializeField]
  private GameObject m_MainVisual = null;


  // タイトルメニューParentのCanvasGrp
  [SerializeField]
  private CanvasGroup m_TopMenuParentCanvasGrp = null;


  // データメニューParentのCanvasGrp
  [SerializeField]
  private CanvasGroup m_DataMenuParentCanvasGrp = null;


  // バージョンテキスト
  [SerializeField]
  private Text m_VersionText = null;


  // データメニューParent
  [SerializeField]
  private GameObject m_DataMenuParent = null;


  // コンフィグ画面
  [SerializeField]
  private UI_Config m_UIConfig = null;


  [SerializeField]
  private DiffMenuParent m_DiffMenuParent = null;


  private LANG_SETTING m_Lang = LANG_SETTING.JP;
  

  [SerializeField] private Image m_TitleLogoJP   = null;
  [SerializeField] private Image m_TitleLogoEN   = null;
  [SerializeField] private Image m_TitleLogoZHCN = null;


  private readonly Vector2 START_TWEEN_MAP_POS        = new Vector2(191.0f, -8.0f);
    
  private readonly Vector2 END_TWEEN_MAP_POS          = new Vector2(191.0f, -5.0f);
    
  private readonly Vector2 START_TWEEN_MAINVISUAL_POS = new Vector2(-40.0f, 120.0f);
    
  private readonly Vector2 END_TWEEN_MAINVISUAL_POS   = new Vector2(-40.0f, -32.0f);


  [SerializeField] private iTween.EaseType m_TweenEaseType = iTween.EaseType.linear;


  /// <summary>
  /// 遷移先ステップ
  /// </summary>
  private enum NEXT_SCENE
  {
    GAME_MAIN = 0,
    GALLERY,
    QUIT_GAME
  } 

 
  /// <summary>
  ///  ゲーム難易度設定用コンポーネント
  /// </summary>
  public DiffMenuParent DiffMenuParent
  {
    get
    {
      return m_DiffMenuParent;
    }
  }


  /// <summary>
  /// 初期化処理
  /// </summary>
  private void Start ()
  {
    // マネージャーの取得
    FadeManager = SingletonMonoBehaviour<FadeManager>.Instance;
    UIManager = SingletonMonoBehaviour<UIManager>.Instance;
    GameManager = SingletonMonoBehaviour<GameManager>.Instance;
    MapManager = SingletonMonoBehaviour<MapManager>.Instance;
    AdvDirectManager = SingletonMonoBehaviour<AdvDirectManager>.Instance;
    AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;


    // フェード
    FadeManager.SetColor(Color.black);
    FadeManager.FadeIn(m_FadeTime, m_FadeDelay);


    // Map
    m_Map.transform.position = START_TWEEN_MAP_POS;
    iTween.MoveTo(m_Map, iTween.Hash(
      "x", END_TWEEN_MAP_POS.x,
      "y", END_TWEEN_MAP_POS.y,
      "delay", m_TweenDelay,
      "time", m_TweenTime,
      "easeType", m_TweenEaseType
    ));


    // メインビジュアル
    iTween.ValueTo(m_MainVisual, iTween.Hash(
      "from", START_TWEEN_MAINVISUAL_POS,
      "to", END_TWEEN_MAINVISUAL_POS,
      "delay", m_TweenDelay,
      "time", m_TweenTime,
      "onupdatetarget", gameObject,
      "onupdate", "UpdatePos_MainVisual",
      "easeType", m_TweenEaseType
    ));


    // バージョン表記
    m_VersionText.text = "Version.Trial 1.1.0";
    m_VersionText.text += "[DLEN]";


    // 各マネージャーの初期化
    GameManager.Init();
    UIManager.Init();
    AdvDirectManager.Init();


    // BGM
    StartCoroutine(PlayBGM());


    // コンフィグの言語を取得
    var cMgr = SingletonMonoBehaviour<ConfigManager>.Instance;
    m_Lang = cMgr.Language;
    Update_TitleLogo();


    Caching.ClearCache();
  }


  private IEnumerator PlayBGM()
  {
    yield return new WaitForSeconds(m_FadeDelay);
    AudioManager.PlayBGM("BGM2000", 1.80f);
  }


  private void Update()
  {
    // コンフィグの言語が更新されていればタイトルロゴを更新
    var cMgr = SingletonMonoBehaviour<ConfigManager>.Instance;
    if (m_Lang != cMgr.Language)
    {
      m_Lang = cMgr.Language;
      Update_TitleLogo();
    }
  }


  /// <summary>
  /// iTween用の更新関数
  /// </summary>
  /// <param name="pos">現在の位置</param>
  private void UpdatePos_MainVisual(Vector2 pos)
  {
    m_MainVisual.GetComponent<RectTransform>().anchoredPosition = pos;
  }


  /// <summary>
  /// 新しいゲームボタン押下処理
  /// </summary>
  public void OnClick_NewGame()
  {
    AudioManager.PlaySE("SE0000");
    UI_DataMenuParent dataMenuParent = m_DataMenuParent.GetComponent<UI_DataMenuParent>();
    dataMenuParent.Open(DATAMENU_MODE.SAVE);
    GameManager.Init();
  }


  /// <summary>
  /// データをロードボタン押下処理
  /// </summary>
  public void OnClick_LoadGame()
  {
    AudioManager.PlaySE("SE0000");
    UI_DataMenuParent dataMenuParent = m_DataMenuParent.GetComponent<UI_DataMenuParent>();
    dataMenuParent.Open(DATAMENU_MODE.LOAD);
  }


  /// <summary>
  /// エンドレスモードへボタン押下処理
  /// </summary>
  public void OnClick_EndlessMode()
  {
    AudioManager.PlaySE("SE0000");
  }


  /// <summary>
  /// ギャラリーボタンの押下処理
  /// </summary>
  public void OnClick_Gallery()
  {
    AudioManager.PlaySE("SE0000");
    m_TopMenuParentCanvasGrp.blocksRaycasts = false;
    StartCoroutine(ExitScene(NEXT_SCENE.GALLERY));
  }
  

  /// <summary>
  /// コンフィグボタン押下処理
  /// </summary>
  public void OnClick_Config()
  {
    AudioManager.PlaySE("SE0000");
    m_UIConfig.Open();
  }
  

  /// <summary>
  /// ゲーム終了ボタン押下処理
  /// </summary>
  public void OnClick_Quit()
  {
    AudioManager.PlaySE("SE0000");
    m_TopMenuParentCanvasGrp.blocksRaycasts = false;
    StartCoroutine(ExitScene(NEXT_SCENE.QUIT_GAME));
  }


  /// <summary>
  /// ゲーム本編へ遷移
  /// </summary>
  public void TransitionToGameMain()
  {
    m_TopMenuParentCanvasGrp.blocksRaycasts = false;
    m_DataMenuParentCanvasGrp.blocksRaycasts = false;
    GameManager.SetTransitionToGameMainState();
    StartCoroutine(ExitScene(NEXT_SCENE.GAME_MAIN));
  }


  /// <summary>
  /// ギャラリーページへ遷移
  /// </summary>
  public void TransitionToGallery()
  {
    StartCoroutine(ExitScene(NEXT_SCENE.GALLERY));
  }


  /// <summary>
  /// シーン遷移処理
  /// </summary>
  /// <param name="nextScene">遷移先ページ</param>
  private IEnumerator ExitScene(NEXT_SCENE nextScene)
  {
    // BGMのフェードアウト
    if(nextScene != NEXT_SCENE.GALLERY)
    {
      AudioManager.FadeOutBGM(1.80f);
    }


    // フェードアウト
    FadeManager.SetColor(Color.black);
    FadeManager.FadeOut(EXIT_SCENE_FADE_TIME);
    yield return new WaitForSeconds(EXIT_SCENE_FADE_TIME);


    // シーン遷移
    AsyncOperation ao = null;
    switch (nextScene)
    {
      case NEXT_SCENE.GAME_MAIN:
      {
        ao = SceneManager.LoadSceneAsync("Game_Map", LoadSceneMode.Single);
        ao.allowSceneActivation = false;
        break;
      }

      case NEXT_SCENE.GALLERY:
      {
        ao = SceneManager.LoadSceneAsync("Gallery", LoadSceneMode.Single);
        ao.allowSceneActivation = false;
        break;
      }

      case NEXT_SCENE.QUIT_GAME:
      {
        #if UNITY_EDITOR
        // UnityEditorの再生を終了
        UnityEditor.EditorApplication.isPlaying = false;
        #else
        // ゲーム終了
        Application.Quit();
        #endif
        break;
      }
    }

    if (ao != null)
    {
      while (ao.progress < 0.9f)
      {
        yield return null;
      }
    }


    // ページ移動
    if (ao != null)
    {
      ao.allowSceneActivation = true;
    }
  }


  /// <summary>
  /// タイトルロゴを更新
  /// </summary>
  private void Update_TitleLogo()
  {
    // 初期化
    m_TitleLogoJP.enabled   = false;
    m_TitleLogoEN.enabled   = false;
    m_TitleLogoZHCN.enabled = false;

    switch (m_Lang)
    {
      case LANG_SETTING.JP:
        m_TitleLogoJP.enabled = true;
        break;
        
      case LANG_SETTING.EN:
        m_TitleLogoEN.enabled = true;
        break;
        
      case LANG_SETTING.ZH_CN:
        m_TitleLogoZHCN.enabled = true;
        break;
    }
  }


  /// <summary>
  /// 破棄
  /// </summary>
  private void OnDestroy()
  {
  }
}
