/*
 * Draws one player gauge, HP, MP or experience, chosen by m_Type. It polls the player every frame
 * and redraws only when the current or maximum value differs from the cached pair. On a change,
 * the fill image becomes current divided by max. For HP and MP, the particle lifetime and emission
 * rate are scaled by the same ratio.
 */
using UnityEngine;
using UnityEngine.UI;


public class UI_PlayerGauge : MonoBehaviour {

	//GameManager参照
	private GameManager GameManager = null;
	private CharacterManager CharacterManager = null;

	private enum TYPE {
		HP,
		MP,
		EXP
	};

	int m_CurrentValue;
	int m_MaxValue = 1;
	[SerializeField] TYPE m_Type = 0;

	[SerializeField] Text Text = null;
	[SerializeField] Image Fill = null;
	[SerializeField] ParticleSystem ParticleSystem = null;
	void Start () {
		this.GameManager = SingletonMonoBehaviour<GameManager>.Instance;
		this.CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
	}
	void Update (){
		Update_Value();
	}
	void Update_Value() {
		var state = this.GameManager.GetPlayerState();

		bool isFlag = false;
		switch (m_Type) {
			case TYPE.HP :
				// The maximum is queried again inside the block, so the cached pair always matches
				// the values shown in the text.
				if (m_CurrentValue != state.nowHP || m_MaxValue != this.CharacterManager.GetCharParam_MaxHP(state)) {
					m_CurrentValue = state.nowHP;
					m_MaxValue = this.CharacterManager.GetCharParam_MaxHP(state); ;
					Text.text = m_CurrentValue + " / " + m_MaxValue;
					isFlag = true;
				}
				break;
			case TYPE.MP :
				if (m_CurrentValue != state.nowMP || m_MaxValue != this.CharacterManager.GetCharParam_MaxMP(state)) {
					m_CurrentValue = state.nowMP;
					m_MaxValue = this.CharacterManager.GetCharParam_MaxMP(state); ;
					Text.text = m_CurrentValue + " / " + m_MaxValue;
					isFlag = true;
				}
				break;
			case TYPE.EXP :
				if (m_CurrentValue != this.GameManager.GetPlayerNowExp() || m_MaxValue != this.GameManager.GetPlayerNextExp()) {
					m_CurrentValue = this.GameManager.GetPlayerNowExp();
					m_MaxValue = this.GameManager.GetPlayerNextExp();
					// A next-experience value of -1 is drawn as a full bar. Both values become 1,
					// giving a ratio of 1.0. The EXP case never writes Text.
					if (m_MaxValue == -1) {
						m_CurrentValue = 1;
						m_MaxValue = 1;
					}
					isFlag = true;
				}
				break;
		}

		if (isFlag) {
			// Example: 30 / 120 HP gives p = 0.25, so particles live 16 × 0.25 = 4 seconds and are
			// emitted at 20 × 0.25 = 5 per second.
			var p = (float)m_CurrentValue / (float)m_MaxValue;
			Fill.fillAmount = p;

			switch (m_Type) {
				case TYPE.HP :
				case TYPE.MP :
					var main = ParticleSystem.main;
					var emission = ParticleSystem.emission;
					main.startLifetime = 16.0f * p;
					emission.rateOverTime = 20.0f * p;
					break;
			}
		}
	}
}
