/*
 * Marks a move target in the scene view. OnDrawGizmos draws a sphere of radius 0.15 at its
 * position: blue for PLAYER, red for ENEMY and yellow for any other m_CharType.
 */
using UnityEngine;

public class MoveTarget : MonoBehaviour
{
    /// <summary>
    /// Within this class it only picks the gizmo color.
    /// </summary>
    public Common.DEFINE.MAPCHAR_TYPE m_CharType;

    // =========================================================================
    /// <summary>
    /// シーン遷移してすぐ
    /// </summary>
    void Start()
    {
    }

    // =========================================================================
    /// <summary>
    /// 毎フレーム
    /// </summary>
    void Update()
    {
        
    }

    private void OnDrawGizmos()
    {
        switch (m_CharType)
        {
            case Common.DEFINE.MAPCHAR_TYPE.PLAYER:
                Gizmos.color = Color.blue;
                break;

            case Common.DEFINE.MAPCHAR_TYPE.ENEMY:
                Gizmos.color = Color.red;
                break;

            default:
                Gizmos.color = Color.yellow;
                break;
        }

        // 球体を描画
        Gizmos.DrawSphere(this.gameObject.transform.position, 0.15f);
    }
}
