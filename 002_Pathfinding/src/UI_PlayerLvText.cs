/*
 * Shows the player's level as text. It refreshes only during GAME_MAIN, and only when GameManager
 * reports a level other than the cached one.
 */
using UnityEngine;
using UnityEngine.UI;
using static Common.DEFINE;

public class UI_PlayerLvText : MonoBehaviour {

	//GameManager参照
	private GameManager GameManager = null;
	
	int m_PlayerLv;	// プレイヤーレベル

	[SerializeField] Text m_Text = null;		// レベル表示Text

	void Start () {
		this.GameManager = SingletonMonoBehaviour<GameManager>.Instance;
	}

	void Update (){
		// ゲームステップがGAME_MAIN以外なら表示してもどうせ変わらないので無視
		if (this.GameManager.GetGameStep() != GAME_STEP.GAME_MAIN) {
			return;
		}

		// The cached level starts at 0, so the first GAME_MAIN frame writes the text unless the
		// level reads 0.
		if (m_PlayerLv != this.GameManager.GetPlayerLv()) {
			m_PlayerLv = this.GameManager.GetPlayerLv();
			Update_Value();
		}
	}

	void Update_Value() {
		m_Text.text = m_PlayerLv.ToString();
	}
}
