/*
 * Marks a spot in the editor with a 1-unit cube gizmo in m_Color, and destroys its own GameObject
 * when play starts.
 */
using UnityEngine;

/// <summary>
/// デバッグ用オブジェクト
/// </summary>
public class DebugObject : MonoBehaviour
{
    [SerializeField]
    private Color m_Color;

	void Start ()
    {
        Destroy(gameObject);    //デバッグオブジェクトは消す
	}
	
	void Update ()
    {
		
	}

    void OnDrawGizmos()
    {
        Gizmos.color = m_Color;
        Gizmos.DrawCube(transform.position, new Vector3(1, 1, 1));
    }
}
