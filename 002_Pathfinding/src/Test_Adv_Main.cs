/*
 * Drives a test scene that plays event labels chosen from a list. Start fetches the singleton
 * managers, fades in at once, shows the debug text and puts the game step at GAME_INIT. Update
 * then runs a step machine. GAME_INIT starts Setup each frame until it finishes, then moves to
 * GAME_MAIN. In GAME_MAIN, input picks a label and Enter hands it to AdvDirectManager; once that
 * manager reports a label other than "NONE", the step becomes ADV_START. In ADV_END, when the
 * manager's end processing has stopped, the scene fades back in and returns to GAME_MAIN.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Common;
using static Common.DEFINE;

/// <summary>
/// AdvDirectManagerの動作確認を行うテストRoot
/// </summary>
public class Test_Adv_Main : MonoBehaviour
{
  private FadeManager FadeManager = null;
  private AdvDirectManager AdvDirectManager = null;
  private GameManager GameManager = null;
  private CharacterManager CharacterManager = null;


  /// <summary>
  /// フィールドマップ初期化が終了しているか
  /// </summary>
  private bool m_IsEndSetup = false;


  /// <summary>
  /// フィールドマップ初期化処理を実行中か
  /// </summary>
  private bool m_IsRunningSetup = false;


  /// <summary>
  /// プレイヤー
  /// </summary>
  [SerializeField]
  private MapCharacter m_Player = null;


  /// <summary>
  /// デバッグ表示テキスト
  /// </summary>
  [SerializeField]
  private Text m_DebugText = null;


  /// <summary>
  /// 現在のインデックス
  /// </summary>
  [SerializeField]
  private int m_CurrentIdx;


  /// <summary>
  /// イベントラベルリスト
  /// </summary>
  [SerializeField]
  private List<string> m_LabelList = null;


  /// <summary>
  /// ラベルリスト数
  /// </summary>
  public int LabelListCount
  {
    get
    {
      return m_LabelList.Count;
    }
  }


  /// <summary>
  /// 初期化
  /// </summary>
  private void Start()
  {
    FadeManager = SingletonMonoBehaviour<FadeManager>.Instance;
    AdvDirectManager = SingletonMonoBehaviour<AdvDirectManager>.Instance;
    GameManager = SingletonMonoBehaviour<GameManager>.Instance;
    CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;

    FadeManager.FadeIn(0.0f, 0.0f);
    Update_DebugText();

    // GAME_INIT makes the next Update start the Setup coroutine.
    GameManager.SetGameStep(GAME_STEP.GAME_INIT);
  }


  private void Update()
  {
    // An empty list stops all step handling, because Update_Input and Update_DebugText index into
    // it.
    if(LabelListCount <= 0)
    {
      Debug.Log("ERROR!! LabelList size zero.");
      return;
    }

    switch(GameManager.GetGameStep())
    {
      case GAME_STEP.GAME_INIT:
      {
        if(!m_IsEndSetup)
        {
          // Setup spans many frames, so this runs on each of them; its m_IsRunningSetup check
          // makes the repeated starts exit at once.
          StartCoroutine(Setup());
          break;
        }

        GameManager.SetGameStep(GAME_STEP.GAME_MAIN);
        break;
      }


      case GAME_STEP.GAME_MAIN:
      {
        // The index before input, so the debug text is rebuilt only on frames where it changed.
        int oldIdx = m_CurrentIdx;
        Update_Input();

        if(oldIdx != m_CurrentIdx)
        {
          Update_DebugText();
        }

        {
          // Reads back the label that Enter stored; any value other than "NONE" moves the step on
          // to ADV_START.
          string label = AdvDirectManager.GetEVLabel();
          if(label != "NONE")
          {
            GameManager.SetGameStep(GAME_STEP.ADV_START);
          }
        }
        break;
      }


      case GAME_STEP.ADV_END:
      {
        // Waits for the manager's end processing to stop, then fades in over 0.5 s with no delay.
        if(!AdvDirectManager.IsRunningAdvEnd)
        {
          FadeManager.FadeIn(0.5f, 0.0f);
          GameManager.SetGameStep(GAME_STEP.GAME_MAIN);
        }
        break;
      }
    }
  }


  /// <summary>
  /// 各種初期化処理
  /// </summary>
  private IEnumerator Setup()
  {
    if(m_IsRunningSetup)
    {
      yield break;
    }

    m_IsRunningSetup = true;

    {
      Scene loadScene = SceneManager.GetSceneByName("Game_Adv");
      if(!loadScene.isLoaded)
      {
        // The scene is loaded additively, so the current scene stays. The loop polls isLoaded once
        // per frame.
        SceneManager.LoadSceneAsync("Game_Adv", LoadSceneMode.Additive);
        while(SceneManager.GetSceneByName("Game_Adv").isLoaded == false)
        {
          yield return new WaitForEndOfFrame();
        }
      }
    }

    // プレイヤー初期化
    while(!m_Player.IsEndInit)
    {
      yield return new WaitForEndOfFrame();
    }

    // プレイヤー情報を取得
    CharacterState pState = GameManager.GetPlayerState();
    // プレイヤーを読み込み
    yield return StartCoroutine(m_Player.LoadCharacter(pState));

    // m_IsEndSetup is set before the running flag is cleared, so Update starts no Setup after this.
    m_IsEndSetup = true;
    // Clears the map loading flag only after the player has loaded.
    GameManager.SetNowMapLoading(false);
    m_IsRunningSetup = false;
  }


  /// <summary>
  /// 入力処理
  /// </summary>
  private void Update_Input()
  {
    // 左キーもしくはマウスホイール上で実行する番号をデクリメント
    if(Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetAxis("Mouse ScrollWheel") > 0)
    {
      m_CurrentIdx--;
    }


    // 右キーもしくはマウスホイール下で実行する番号をインクリメント
    if(Input.GetKeyDown(KeyCode.RightArrow) || Input.GetAxis("Mouse ScrollWheel") < 0)
    {
      m_CurrentIdx++;
    }


    // +10
    if(Input.GetKeyDown(KeyCode.UpArrow))
    {
      m_CurrentIdx += 10;
    }


    // -10
    if(Input.GetKeyDown(KeyCode.DownArrow))
    {
      m_CurrentIdx -= 10;
    }


    // 範囲内に収める
    if(m_CurrentIdx < 0)
    {
      m_CurrentIdx = 0;
    }
    // With 5 labels, index 3 plus Up (+10) gives 13, which is clamped to 4. Index 2 plus Down
    // gives -8, which the check above clamps to 0.
    if(m_CurrentIdx >= LabelListCount)
    {
      m_CurrentIdx = LabelListCount -  1;
    }


    // Enterで再生
    if(Input.GetKeyDown(KeyCode.Return))
    {
      // After clamping, the index is valid whenever the list is non-empty.
      string label = m_LabelList[m_CurrentIdx];
      AdvDirectManager.SetEVLabel(label);
    }
  }


  /// <summary>
  /// DebugText更新処理
  /// </summary>
  private void Update_DebugText()
  {
    string text = string.Empty;

    text += "CurrentIndex: " + m_CurrentIdx + "\n";
    // Needs m_CurrentIdx to be a valid index. When Start calls this, the serialized value has not
    // passed through the clamping in Update_Input.
    text += "LabelName: " + m_LabelList[m_CurrentIdx];

    m_DebugText.text = text;
  }
}
