/*
 * Shows the player's skill points as a looked-up UI text followed by the number. Start caches the
 * current value and draws once; after that, Update compares the cache with GameManager every frame
 * and redraws only when the value differs.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スキルツリーのポイントカウンタ
/// </summary>
public class UI_SkillTree_Point : MonoBehaviour
{
    GameManager GameManager;
    UIManager UIManager;

    /// <summary>
    /// The point value as last drawn.
    /// </summary>
    int m_SkillPointValue;

    [SerializeField] int m_UITextID;

    [SerializeField] Text m_SkillPointTxt;

    /// <summary>
    /// MonoBehaviourメソッド
    /// </summary>
    void Start()
    {
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;

        // 初回値を記憶
        m_SkillPointValue = GameManager.GetSkillPoint();

        // 表示更新
        Update_Text();
    }

    /// <summary>
    /// MonoBehaviourメソッド
    /// </summary>
    void Update()
    {
        // 前回値と異なる場合のみ処理する
        if (m_SkillPointValue != GameManager.GetSkillPoint())
        {
            // カウンター値を記憶
            m_SkillPointValue = GameManager.GetSkillPoint();

            // 表示更新
            Update_Text();
        }
    }

    /// <summary>
    /// テキストの表示更新
    /// </summary>
    void Update_Text()
    {
        // The number is appended directly after the text for m_UITextID with no separator, so for
        // a value of 12 the label ends in "12".
        string text = UIManager.GetUIText(m_UITextID);
        text += m_SkillPointValue;

        m_SkillPointTxt.text = text;
    }
}
