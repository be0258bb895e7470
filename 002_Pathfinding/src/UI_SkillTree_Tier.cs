using UnityEngine;

/// <summary>
/// スキルツリーの各Tier（エントリーとLvUPボタン）
/// </summary>
public class UI_SkillTree_Tier : MonoBehaviour
{
    /// <summary>
    /// Set in the inspector to pick the tier this object stands for.
    /// </summary>
    public Common.DEFINE.SKILL_TIER m_TierType;

    readonly Color32 COLOR_NORMAL = new Color32(255, 255, 255, 255);    // 白色
    readonly Color32 COLOR_DISABLE = new Color32(96, 96, 96, 255);      // 灰色

    /// <summary>
    /// MonoBehaviourメソッド
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// MonoBehaviourメソッド
    /// </summary>
    void Update()
    {
    }

    void SetData()
    {
    }
}
