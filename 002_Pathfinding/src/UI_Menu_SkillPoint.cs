/*
 * Shows a skill point badge only while the player has points to spend. Update polls the game
 * manager and acts only when the count changes: above zero it opens the badge and writes the
 * number, and at zero or below it closes the badge. Start closes it first, and the cached count
 * starts at 0, so a player with no points never sees it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スキルポイント
/// </summary>
public class UI_Menu_SkillPoint : MonoBehaviour
{
    //---------------------------------------------------------
    // 宣言
    //---------------------------------------------------------
    /// <summary> ゲームマネージャー </summary>
    private GameManager GameManager = null;

    /// <summary> SP </summary>
    private int m_SkillPt = 0;

    /// <summary> SP表示テキストパーツ </summary>
    [SerializeField] private Text m_SkillPtText = null;

    //---------------------------------------------------------
    // メソッド
    //---------------------------------------------------------
    /// <summary>
    /// 開始
    /// </summary>
    void Start()
    {
        // 各マネージャの取得
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;

        // 閉じる
        Close();
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        int skill_pt = GameManager.GetSkillPoint();
        // For example, a change from 0 to 3 opens the badge with "3", a later change to 5 rewrites
        // it to "5", and a drop to 0 hides it.
        if(m_SkillPt != skill_pt)
        {
            m_SkillPt = skill_pt;

            // スキルポイントが残っていれば表示、無ければ非表示
            if(m_SkillPt > 0)
            {
                Open();
            }
            else
            {
                Close();
            }
        }
    }

    /// <summary>
    /// 開く
    /// </summary>
    public void Open()
    {
        // 値セット
        m_SkillPtText.text = m_SkillPt.ToString();

        // キャンバスグループの取得
        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.alpha = 1.0f;
        // The badge never blocks raycasts, open or closed, so clicks pass through to whatever lies
        // beneath it.
        cg.blocksRaycasts = false;
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public void Close()
    {
        // キャンバスグループの取得
        CanvasGroup cg = GetComponent<CanvasGroup>();
        // Hiding leaves the old number in the text; Open rewrites it before showing again.
        cg.alpha = 0.0f;
        cg.blocksRaycasts = false;
    }
}
