/*
 * Clears the attached Image's fill amount to zero on Start, and does nothing per frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Rect_Recast : MonoBehaviour {

	public int m_CmdIndex;	// パーティメンバー入れ替えの同期のため

	bool m_IsCountDown;

	Image m_Image;
	float m_RecastTime;
	void Start () {
		m_Image = GetComponent<Image>();
		m_Image.fillAmount = 0.0f;
	}

	void Update () {
		
	}
}
