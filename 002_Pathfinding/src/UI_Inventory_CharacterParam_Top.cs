/*
 * Draws the top block of the inventory character panel: the class and level, the costume name, and
 * the life and mana lines. Start draws all four lines from the initial cache values. During
 * UI_MAIN, Update compares the role, level, player id, HP/MP and the compare maxima against cached
 * copies, and redraws only the lines whose inputs changed. The life and mana lines take their
 * compare maximum from UIManager.CompareParam and use SetParamText for the maximum part.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Inventory_CharacterParam_Top : MonoBehaviour {

	// GameManager
	private GameManager						GameManager;
	private CharacterManager				CharacterManager;
	private UIManager						UIManager;

	// サーバデータ
	private Common.DEFINE.PLAYER_ROLE		m_PlayerRole;
	private int								m_PlayerID;

	// プレイヤー状態
	private int								m_PlayerLv			= 1;
	private int								m_NowHP;
	private int								m_MaxHP;
	private int								m_NowMP;
	private int								m_MaxMP;

	// Compareパラメータ
	private Common.CompareParam				m_CompareParam;

	// UI
	[SerializeField] private Text			m_ClassLv;
	[SerializeField] private Text			m_Costume;
	[SerializeField] private Text			m_Life;
	[SerializeField] private Text			m_Mana;

	//============================================
	// Start is called before the first frame update
	//============================================
	private void Start() {
		// UIManager must be set before the Update_* calls below, because each one reads localized
		// text through it.
		this.GameManager = SingletonMonoBehaviour<GameManager>.Instance;
		this.UIManager = SingletonMonoBehaviour<UIManager>.Instance;
		this.CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;

		Update_ClassLv();
		Update_Costume();
		Update_Life();
		Update_Mana();
	}
	
	//============================================
	// Update is called once per frame
	//============================================
	void Update () {
		// Outside UI_MAIN the caches and text are left as they were last drawn.
		if( GameManager.GetGameStep() != Common.DEFINE.GAME_STEP.UI_MAIN) {
			return;
		}
		Common.CharacterState PlayerState = GameManager.GetPlayerState();

		#region クラス＆コスチューム
		// クラスやレベルが異なったら描画更新
		if( m_PlayerRole != GameManager.GetPlayerRole() ||
			m_PlayerLv != GameManager.GetPlayerLv()) {

			// A change in either role or level rebuilds the class line, and both caches are
			// refreshed together.
			m_PlayerRole = GameManager.GetPlayerRole();
			m_PlayerLv = GameManager.GetPlayerLv();
			Update_ClassLv();
		}

		// キャラオブジェクトが異なったら描画更新
		if( m_PlayerID != PlayerState.id ) {
			// The costume name is chosen from the player state id, so it is redrawn only when that
			// id changes.
			m_PlayerID = PlayerState.id;
			Update_Costume();
		}
		#endregion

		#region 体力
		// 比較モード用パラメータ
		Common.CompareParam	TmpCompareParam = this.UIManager.CompareParam;

		// 表示を変化させるべきか
		int		TmpNowHp		= PlayerState.nowHP;
		// Current HP comes straight from the state, while max HP is computed by CharacterManager.
		// A change in either one, or in the compare maximum, redraws the life line.
		int		TmpMaxHp		= this.CharacterManager.GetCharParam_MaxHP(PlayerState);
		if( m_NowHP != TmpNowHp ||
			m_MaxHP != TmpMaxHp||
			m_CompareParam.maxHP != TmpCompareParam.maxHP) {

			// パラメータ更新
			m_NowHP = TmpNowHp;
			m_MaxHP = TmpMaxHp;
			m_CompareParam.maxHP = TmpCompareParam.maxHP;

			// 表示更新
			Update_Life();
		}
		#endregion

		#region 魔力
		// 表示を変化させるべきか
		int		TmpNowMp		= PlayerState.nowMP;
		int		TmpMaxMp		= this.CharacterManager.GetCharParam_MaxMP( PlayerState);
		if( m_NowMP != TmpNowMp ||
			m_MaxMP != TmpMaxMp ||
			m_CompareParam.maxMP != TmpCompareParam.maxMP) {

			// パラメータ更新
			m_NowMP = TmpNowMp;
			m_MaxMP = TmpMaxMp;
			m_CompareParam.maxMP = TmpCompareParam.maxMP;

			// 表示更新
			Update_Mana();
		}
		#endregion
	}

	//============================================
	// クラスレベル更新
	//============================================
	private void Update_ClassLv() {
		// The line is built as the label, then the role name, then two spaces and "Lv." with the
		// level. A role other than MELEE or CASTER adds no name.
		string		Text = string.Empty;
		Text += this.UIManager.GetUIText( 0, Common.DEFINE.LANG_SETTING.NONE);
		switch(m_PlayerRole) {
		case Common.DEFINE.PLAYER_ROLE.MELEE:
			Text += this.UIManager.GetUIText( 1, Common.DEFINE.LANG_SETTING.NONE);
			break;
		case Common.DEFINE.PLAYER_ROLE.CASTER:
			Text += this.UIManager.GetUIText( 2, Common.DEFINE.LANG_SETTING.NONE);
			break;
		}
		Text += "  ";

		Text += "Lv."+ m_PlayerLv;
		m_ClassLv.text = Text;
	}

	//============================================
	// コスチューム更新
	//============================================
	private void Update_Costume() {
		string		Text = string.Empty;
		// The costume text depends on the cached player id. Ids 0–5 each add their own name, and
		// any other id leaves just the label.
		Text += UIManager.GetUIText( 30, Common.DEFINE.LANG_SETTING.NONE);

		switch(m_PlayerID) {
		// 初期服
		case 0:
			Text += UIManager.GetUIText( 31, Common.DEFINE.LANG_SETTING.NONE);
			break;
		// 服
		case 1:
			Text += UIManager.GetUIText( 32, Common.DEFINE.LANG_SETTING.NONE);
			break;
		// 新服
		case 4:
			Text += UIManager.GetUIText( 35, Common.DEFINE.LANG_SETTING.NONE);
			break;
		// 鎧
		case 2:
			Text += UIManager.GetUIText( 33, Common.DEFINE.LANG_SETTING.NONE);
			break;
		// 追加鎧
		case 3:
			Text += UIManager.GetUIText( 34, Common.DEFINE.LANG_SETTING.NONE);
			break;
		// 最強鎧（裸）
		case 5:
			Text += UIManager.GetUIText( 36, Common.DEFINE.LANG_SETTING.NONE);
			break;
		}
		m_Costume.text = Text;
	}

	//============================================
	// 体力更新
	//============================================
	private void Update_Life() {
		// The line reads label, space, current HP, " / ", then the maximum and its compare value
		// through SetParamText.
		m_Life.text = string.Empty;
		m_Life.text += this.UIManager.GetUIText( 40, Common.DEFINE.LANG_SETTING.NONE);
		m_Life.text += " ";
		m_Life.text += m_NowHP;
		m_Life.text += " / ";
		this.UIManager.SetParamText(ref m_Life, m_MaxHP, m_CompareParam.maxHP, false, false);
	}

	//============================================
	// 魔力更新
	//============================================
	private void Update_Mana() {
		// Built the same way as the life line, using MP.
		m_Mana.text = string.Empty;
		m_Mana.text += this.UIManager.GetUIText( 41, Common.DEFINE.LANG_SETTING.NONE);
		m_Mana.text += " ";
		m_Mana.text += m_NowMP;
		m_Mana.text += " / ";
		this.UIManager.SetParamText(ref m_Mana, m_MaxMP, m_CompareParam.maxMP, false, false);
	}
}
