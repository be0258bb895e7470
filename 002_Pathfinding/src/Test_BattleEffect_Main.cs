/*
 * Lets a tester browse and play the entries in the first sheet of the battle effect data. Each
 * frame, Update runs the input step. That step moves m_CurrentIdx with wrap-around and stores the
 * selected entry in EffectParam. Enter plays the entry at the mouse's world position, and Delete
 * destroys every active BattleEffect under RootObj. Update then writes the index, ID and name into
 * m_UIText.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// エフェクトの確認テスト
/// </summary>
public class Test_BattleEffect_Main : MonoBehaviour
{
  private FadeManager FadeManager = null;
  private BattleEffectManager BattleEffectManager = null;


  /// <summary>
  /// 現在のインデックス
  /// </summary>
  [SerializeField]
  private int m_CurrentIdx;


  /// <summary>
  /// テキスト
  /// </summary>
  [SerializeField]
  private Text m_UIText = null;


  /// <summary>
  /// エフェクトデータ
  /// </summary>
  [SerializeField]
  private Data_BattleEffect EffectData = null;


  /// <summary>
  /// エフェクトパラメータ
  /// </summary>
  [SerializeField]
  private  Data_BattleEffect.Param EffectParam = null;


  /// <summary>
  /// エフェクトRootオブジェクト
  /// </summary>
  [SerializeField]
  private GameObject RootObj = null;


  private void Start()
  {
    FadeManager = SingletonMonoBehaviour<FadeManager>.Instance;
    BattleEffectManager = SingletonMonoBehaviour<BattleEffectManager>.Instance;

    // Fades in with zero duration and zero delay.
    FadeManager.FadeIn(0.0f, 0.0f);
  }


  private void Update()
  {
    Update_Input();

    string text = string.Empty;
    text += "Index: " + m_CurrentIdx + "\n";
    if(EffectParam != null)
    {
      text += "Effect_ID: " + EffectParam.id + "\n";
      text += "Effect_Name: " + EffectParam.effectName + "\n";
    }
    m_UIText.text = text;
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


    // ループさせる
    if(m_CurrentIdx < 0)
    {
      // Wrapping jumps to the other end, not by modulo. With 8 entries, index 2 minus 10 gives -8,
      // so 7. Index 5 plus 10 gives 15, so 0.
      m_CurrentIdx = EffectData.sheets[0].list.Count - 1;
    }
    if(m_CurrentIdx >= EffectData.sheets[0].list.Count)
    {
      m_CurrentIdx = 0;
    }


    // Reassigned every frame, so any value set in the Inspector is replaced on the first Update.
    EffectParam = EffectData.sheets[0].list[m_CurrentIdx];


    // 再生 
    if(Input.GetKeyDown(KeyCode.Return))
    {
      // ScreenToWorldPoint returns a Vector3; assigning it to a Vector2 drops z.
      Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
      Vector3 scale = new Vector3(1.0f, 1.0f, 1.0f);
      StartCoroutine(BattleEffectManager.PlayEffect(EffectParam.id, pos, scale));
    }


    // クリア
    if(Input.GetKeyDown(KeyCode.Delete))
    {
      // The default overload skips inactive objects and includes RootObj itself if it has the
      // component.
      BattleEffect[] v = RootObj.GetComponentsInChildren<BattleEffect>();
      foreach(BattleEffect key in v)
      {
        Destroy(key.gameObject);
      }
    }
  }
}
