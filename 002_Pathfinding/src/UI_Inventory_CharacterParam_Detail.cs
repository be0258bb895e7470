/*
 * Builds the detailed stat panel of the inventory screen: one Text line per stat, each with a
 * localized label, the player's current value and the value held in UIManager.CompareParam. Start
 * caches the manager singletons and draws every line once. After that, Update runs only during the
 * UI_MAIN step. It caches each current value and its compare value, and redraws a line only when
 * one of the pair differs from the cache. Each Update_* method rebuilds its line from the cached
 * fields. So a cache field must be assigned before its Update_* method is called, or the line
 * shows the old value.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Inventory_CharacterParam_Detail : MonoBehaviour {

	// GameManager
	private GameManager				GameManager;
	private CharacterManager		CharacterManager;
	private UIManager				UIManager;
	private ParamManager			ParamManager;

	// 現在のパラメータ
	private int						m_Str;
	private int						m_Int;
	private int						m_Vit;
	private int						m_Mnd;
	private int						m_Atk;
	private int						m_MAtk;
	private int						m_Def;
	private int						m_MDef;
	private float					m_FR;
	private float					m_CR;
	private float					m_LR;
	private float					m_AttackSpd;
	private float					m_CastSpd;
	private float					m_CriticalChance;
	private float					m_CriticalDmgRate;
	private float					m_MoveSpd;

	// 比較パラメータ
	private Common.CompareParam		m_CompareParam;

	// UI
	[SerializeField] private Text	m_StrText;
	[SerializeField] private Text	m_IntText;
	[SerializeField] private Text	m_VitText;
	[SerializeField] private Text	m_MndText;
	[SerializeField] private Text	m_AtkText;
	[SerializeField] private Text	m_MAtkText;
	[SerializeField] private Text	m_DefText;
	[SerializeField] private Text	m_MDefText;
	[SerializeField] private Text	m_FRText;
	[SerializeField] private Text	m_CRText;
	[SerializeField] private Text	m_LRText;
	[SerializeField] private Text	m_AttackSpdText;
	[SerializeField] private Text	m_CastSpdText;
	[SerializeField] private Text 	m_CriticalChanceText;
	[SerializeField] private Text 	m_CriticalDmgRateText;
	[SerializeField] private Text	m_MoveSpdText;

	// 色情報
	private readonly Color32		COLOR_FR			= new Color32(255, 128, 128, 255);
	private readonly Color32		COLOR_CR			= new Color32(128, 255, 255, 255);
	private readonly Color32		COLOR_LR			= new Color32(255, 255, 128, 255);

	//------------------------------------------
	// Start is called before the first frame update
	//------------------------------------------
	void Start () {
		this.GameManager = SingletonMonoBehaviour<GameManager>.Instance;
		this.CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
		this.UIManager = SingletonMonoBehaviour<UIManager>.Instance;
		this.ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;

		Update_Str();
		Update_Int();
		Update_Vit();
		Update_Mnd();
		Update_Atk();
		Update_MAtk();
		Update_Def();
		Update_MDef();
		Update_FR();
		Update_CR();
		Update_LR();
		Update_AttackSpd();
		Update_CastSpd();
		Update_CriticalChance();
		Update_CriticalDmgRate();
		Update_MoveSpd();
	}
	
	//------------------------------------------
	// Update is called once per frame
	//------------------------------------------
	void Update () {
		// Outside the UI_MAIN step nothing is read or redrawn, so the caches keep the last values
		// shown.
		if( GameManager.GetGameStep() != Common.DEFINE.GAME_STEP.UI_MAIN) {
			return;
		}

		// The player state is fetched once per frame and passed to every derived-stat getter
		// below.
		Common.CharacterState PlayerState = this.GameManager.GetPlayerState();

		// 比較パラメータを取得
		Common.CompareParam TmpCompareParam = this.UIManager.CompareParam;

		#region Strパラメータ
		// Every block follows the same pattern: if the live value or the compare value differs
		// from the cache, store both and redraw that line only. For example, if only
		// CompareParam.base_str changes from 10 to 12, m_Str stays the same and Update_Str still
		// runs.
		if( m_Str != this.CharacterManager.GetBaseParam_Str() ||
			m_CompareParam.base_str != TmpCompareParam.base_str) {

			m_Str = this.CharacterManager.GetBaseParam_Str();
			m_CompareParam.base_str = TmpCompareParam.base_str;
			Update_Str();
		}
		#endregion

		#region Intパラメータ
		if( m_Int != this.CharacterManager.GetBaseParam_Int() ||
			m_CompareParam.base_int != TmpCompareParam.base_int) {

			m_Int = this.CharacterManager.GetBaseParam_Int();
			m_CompareParam.base_int = TmpCompareParam.base_int;
			Update_Int();
		}
		#endregion

		#region Vitパラメータ
		if( m_Vit != this.CharacterManager.GetBaseParam_Vit() ||
			m_CompareParam.base_vit != TmpCompareParam.base_vit) {

			m_Vit = this.CharacterManager.GetBaseParam_Vit();
			m_CompareParam.base_vit = TmpCompareParam.base_vit;
			Update_Vit();
		}
		#endregion

		#region Mndパラメータ
		if( m_Mnd != this.CharacterManager.GetBaseParam_Mnd() ||
			m_CompareParam.base_mnd != TmpCompareParam.base_mnd) {

			m_Mnd = this.CharacterManager.GetBaseParam_Mnd();
			m_CompareParam.base_mnd = TmpCompareParam.base_mnd;
			Update_Mnd();
		}
		#endregion

		#region Atkパラメータ
		// Unlike the four base stats above, the combat stats are computed from the current player
		// state.
		if( m_Atk != this.CharacterManager.GetCharParam_Atk(PlayerState) ||
			m_CompareParam.atk != TmpCompareParam.atk) {

			m_Atk = this.CharacterManager.GetCharParam_Atk(PlayerState);
			m_CompareParam.atk = TmpCompareParam.atk;
			Update_Atk();
		}
		#endregion

		#region MAtkパラメータ
		if( m_MAtk != this.CharacterManager.GetCharParam_MAtk(PlayerState) ||
			m_CompareParam.matk != TmpCompareParam.matk) {

			m_MAtk = this.CharacterManager.GetCharParam_MAtk(PlayerState);
			m_CompareParam.matk = TmpCompareParam.matk;
			Update_MAtk();
		}
		#endregion

		#region Defパラメータ
		if( m_Def != this.CharacterManager.GetCharParam_Def(PlayerState) ||
			m_CompareParam.def != TmpCompareParam.def) {

			m_Def = this.CharacterManager.GetCharParam_Def(PlayerState);
			m_CompareParam.def = TmpCompareParam.def;
			Update_Def();
		}
		#endregion

		#region MDefパラメータ
		if( m_MDef != this.CharacterManager.GetCharParam_MDef(PlayerState) ||
			m_CompareParam.mdef != TmpCompareParam.mdef) {

			m_MDef = this.CharacterManager.GetCharParam_MDef(PlayerState);
			m_CompareParam.mdef = TmpCompareParam.mdef;
			Update_MDef();
		}
		#endregion

		#region FRパラメータ
		// Resistances and the speed and critical values are floats compared with exact inequality,
		// so any change in the getter's result, however small, triggers a redraw.
		if( m_FR != this.CharacterManager.GetCharParam_FireRes(PlayerState) ||
			m_CompareParam.fr != TmpCompareParam.fr) {

			m_FR = this.CharacterManager.GetCharParam_FireRes(PlayerState);
			m_CompareParam.fr = TmpCompareParam.fr;
			Update_FR();
		}
		#endregion

		#region CRパラメータ
		if( m_CR != this.CharacterManager.GetCharParam_ColdRes(PlayerState) ||
			m_CompareParam.cr != TmpCompareParam.cr) {

			m_CR = this.CharacterManager.GetCharParam_ColdRes(PlayerState);
			m_CompareParam.cr = TmpCompareParam.cr;
			Update_CR();
		}
		#endregion

		#region LRパラメータ
		if( m_LR != this.CharacterManager.GetCharParam_LightRes(PlayerState) ||
			m_CompareParam.lr != TmpCompareParam.lr) {

			m_LR = this.CharacterManager.GetCharParam_LightRes(PlayerState);
			m_CompareParam.lr = TmpCompareParam.lr;
			Update_LR();
		}
		#endregion

		#region 攻撃速度
		if( m_AttackSpd != this.CharacterManager.GetCharParam_AttackSpeed(PlayerState) ||
			m_CompareParam.attackSpd != TmpCompareParam.attackSpd) {

			m_AttackSpd = this.CharacterManager.GetCharParam_AttackSpeed(PlayerState);
			m_CompareParam.attackSpd = TmpCompareParam.attackSpd;
			Update_AttackSpd();
		}
		#endregion

		#region 詠唱速度
		if( m_CastSpd != this.CharacterManager.GetCharParam_CastSpeed(PlayerState) ||
			m_CompareParam.castSpd != TmpCompareParam.castSpd) {

			m_CastSpd = this.CharacterManager.GetCharParam_CastSpeed(PlayerState);
			m_CompareParam.castSpd = TmpCompareParam.castSpd;
			Update_CastSpd();
		}
		#endregion

		#region 会心率
		if( m_CriticalChance != this.CharacterManager.GetCriticalChance(PlayerState) ||
			m_CompareParam.criticalChance != TmpCompareParam.criticalChance) {

			m_CriticalChance = this.CharacterManager.GetCriticalChance(PlayerState);
			m_CompareParam.criticalChance = TmpCompareParam.criticalChance;
			Update_CriticalChance();
		}
		#endregion

		#region 会心威力
		if( m_CriticalDmgRate != this.CharacterManager.GetCriticalDamagePercent(PlayerState) ||
			m_CompareParam.criticalDmgRate != TmpCompareParam.criticalDmgRate) {

			m_CriticalDmgRate = this.CharacterManager.GetCriticalDamagePercent(PlayerState);
			m_CompareParam.criticalDmgRate = TmpCompareParam.criticalDmgRate;
			Update_CriticalDmgRate();
		}
		#endregion

		#region 移動速度
		// The same getter call with false is used both for the comparison and for the stored
		// value, so the two stay consistent.
		if( m_MoveSpd != this.CharacterManager.GetCharParam_MoveSpeed(PlayerState, false) ||
			m_CompareParam.moveSpd != TmpCompareParam.moveSpd) {

			m_MoveSpd = this.CharacterManager.GetCharParam_MoveSpeed(PlayerState, false);
			m_CompareParam.moveSpd = TmpCompareParam.moveSpd;
			Update_MoveSpd();
		}
		#endregion
	}

	//============================================
	// ちから
	//============================================
	private void Update_Str() {
		// Clearing first makes each redraw replace the whole line rather than add to what was
		// drawn before.
		m_StrText.text = string.Empty;
		this.m_StrText.text += UIManager.GetUIText(50, Common.DEFINE.LANG_SETTING.NONE);
		this.m_StrText.text += " ";
		// The base stats and the attack and defense lines all pass false, false to SetParamText;
		// the float lines below pass true, true.
		this.UIManager.SetParamText(ref this.m_StrText, m_Str, m_CompareParam.base_str, false, false);
	}

	//============================================
	// かしこさ
	//============================================
	private void Update_Int() {
		m_IntText.text = string.Empty;
		this.m_IntText.text += UIManager.GetUIText(51, Common.DEFINE.LANG_SETTING.NONE);
		this.m_IntText.text += " ";
		this.UIManager.SetParamText(ref this.m_IntText, m_Int, m_CompareParam.base_int, false, false);
	}

	//============================================
	// たいりょく
	//============================================
	private void Update_Vit() {
		m_VitText.text = string.Empty;
		this.m_VitText.text += UIManager.GetUIText(52, Common.DEFINE.LANG_SETTING.NONE);
		this.m_VitText.text += " ";
		this.UIManager.SetParamText(ref this.m_VitText, m_Vit, m_CompareParam.base_vit, false, false);
	}

	//============================================
	// せいしん
	//============================================
	private void Update_Mnd() {
		m_MndText.text = string.Empty;
		this.m_MndText.text += UIManager.GetUIText(53, Common.DEFINE.LANG_SETTING.NONE);
		this.m_MndText.text += " ";
		this.UIManager.SetParamText(ref this.m_MndText, m_Mnd, m_CompareParam.base_mnd, false, false);
	}

	//============================================
	// 攻撃力
	//============================================
	private void Update_Atk() {
		m_AtkText.text = string.Empty;
		this.m_AtkText.text += UIManager.GetUIText(60, Common.DEFINE.LANG_SETTING.NONE);
		this.m_AtkText.text += " ";
		this.UIManager.SetParamText(ref this.m_AtkText, m_Atk, m_CompareParam.atk, false, false);
	}

	//============================================
	// 魔法攻撃力
	//============================================
	private void Update_MAtk() {
		m_MAtkText.text = string.Empty;
		this.m_MAtkText.text += UIManager.GetUIText(61, Common.DEFINE.LANG_SETTING.NONE);
		this.m_MAtkText.text += " ";
		this.UIManager.SetParamText(ref this.m_MAtkText, m_MAtk, m_CompareParam.matk, false, false);
	}

	//============================================
	// 防御力
	//============================================
	private void Update_Def() {
		m_DefText.text = string.Empty;
		this.m_DefText.text += UIManager.GetUIText(62, Common.DEFINE.LANG_SETTING.NONE);
		this.m_DefText.text += " ";
		this.UIManager.SetParamText(ref this.m_DefText, m_Def, m_CompareParam.def, false, false);
	}

	//============================================
	// 魔法防御力
	//============================================
	private void Update_MDef() {
		m_MDefText.text = string.Empty;
		this.m_MDefText.text += UIManager.GetUIText(63, Common.DEFINE.LANG_SETTING.NONE);
		this.m_MDefText.text += " ";
		this.UIManager.SetParamText(ref this.m_MDefText, m_MDef, m_CompareParam.mdef, false, false);
	}

	//============================================
	// 火耐性
	//============================================
	private void Update_FR() {
		m_FRText.text = string.Empty;
		this.m_FRText.text += UIManager.GetUIText(70, Common.DEFINE.LANG_SETTING.NONE);
		this.m_FRText.text += " ";
		// Resistance lines pass the float value with true, true, like the speed and critical
		// lines.
		this.UIManager.SetParamText(ref this.m_FRText, m_FR, m_CompareParam.fr, true, true);
		// The color is set after the text is built.
		this.m_FRText.color = COLOR_FR;
	}

	//============================================
	// 冷気耐性
	//============================================
	private void Update_CR() {
		m_CRText.text = string.Empty;
		this.m_CRText.text += UIManager.GetUIText(71, Common.DEFINE.LANG_SETTING.NONE);
		this.m_CRText.text += " ";
		this.UIManager.SetParamText(ref this.m_CRText, m_CR, m_CompareParam.cr, true, true);
		this.m_CRText.color = COLOR_CR;
	}

	//============================================
	// 雷耐性
	//============================================
	private void Update_LR() {
		m_LRText.text = string.Empty;
		this.m_LRText.text += UIManager.GetUIText(72, Common.DEFINE.LANG_SETTING.NONE);
		this.m_LRText.text += " ";
		this.UIManager.SetParamText(ref this.m_LRText, m_LR, m_CompareParam.lr, true, true);
		this.m_LRText.color = COLOR_LR;
	}

	//============================================
	// 攻撃速度
	//============================================
	private void Update_AttackSpd() {
		m_AttackSpdText.text = string.Empty;
		this.m_AttackSpdText.text += UIManager.GetUIText(80, Common.DEFINE.LANG_SETTING.NONE);
		this.m_AttackSpdText.text += " ";
		// A "+" is written before SetParamText only when the value is zero or above, so 0 shows
		// with a leading plus and negatives get none from this code.
		if( m_AttackSpd >= 0.0f) {
			this.m_AttackSpdText.text += "+";
		}
		this.UIManager.SetParamText(ref this.m_AttackSpdText, m_AttackSpd, m_CompareParam.attackSpd, true, true);
	}

	//============================================
	// 詠唱速度
	//============================================
	private void Update_CastSpd() {
		m_CastSpdText.text = string.Empty;
		this.m_CastSpdText.text += UIManager.GetUIText(81, Common.DEFINE.LANG_SETTING.NONE);
		this.m_CastSpdText.text += " ";
		if( m_CastSpd >= 0.0f) {
			this.m_CastSpdText.text += "+";
		}
		this.UIManager.SetParamText(ref this.m_CastSpdText, m_CastSpd, m_CompareParam.castSpd, true, true);
	}

	//============================================
	// 会心率
	//============================================
	private void Update_CriticalChance() {

		// 表示用にベース値を引く
		float NowCriticalChance = m_CriticalChance - 5.0f;
		// -9999 marks a compare value that is passed through unchanged instead of being shifted.
		// For example, with criticalChance 12 the line shows 12 − 5 = 7 with a "+", and a compare
		// value of 15 becomes 10. A compare value of -9999 stays -9999.
		float CompCriticalChance = -9999.0f;
		if( m_CompareParam.criticalChance != -9999.0f) {
			CompCriticalChance = m_CompareParam.criticalChance - 5.0f;
		}

		m_CriticalChanceText.text = string.Empty;
		this.m_CriticalChanceText.text += UIManager.GetUIText(90, Common.DEFINE.LANG_SETTING.NONE);
		this.m_CriticalChanceText.text += " ";
		// The sign test uses the shifted value: a raw chance of 4 becomes -1 and gets no "+".
		if( NowCriticalChance >= 0.0f) {
			this.m_CriticalChanceText.text += "+";
		}
		this.UIManager.SetParamText(ref this.m_CriticalChanceText, NowCriticalChance, CompCriticalChance, true, true);
	}

	//============================================
	// 会心威力
	//============================================
	private void Update_CriticalDmgRate() {

		// 表示用にベース値を引く
		float Now = m_CriticalDmgRate - 30.0f;
		// The same shift as the critical chance line, with 30 as the base. For example, a rate of
		// 45 shows as +15, and a compare value of -9999 is kept as it is.
		float Comp = -9999.0f;
		if( m_CompareParam.criticalDmgRate != -9999.0f) {
			Comp = m_CompareParam.criticalDmgRate - 30.0f;
		}

		m_CriticalDmgRateText.text = string.Empty;
		this.m_CriticalDmgRateText.text += UIManager.GetUIText(91, Common.DEFINE.LANG_SETTING.NONE);
		this.m_CriticalDmgRateText.text += " ";
		if( Now >= 0.0f) {
			this.m_CriticalDmgRateText.text += "+";
		}
		this.UIManager.SetParamText(ref this.m_CriticalDmgRateText, Now, Comp, true, true);
	}

	//============================================
	// 移動速度
	//============================================
	private void Update_MoveSpd() {

		// クラスの基礎移動速度を取得
		ParamManager		PManager = this.ParamManager;
		float classBaseSpd;
		// The player state is fetched again here, because Start calls this method outside of
		// Update.
		Common.CharacterState	PlayerState = this.GameManager.GetPlayerState();
		// The class base speed is looked up by the player's id and is the divisor for both the
		// current and the compare value.
		classBaseSpd = PManager.GetCharacterParam(PlayerState.id).moveSpeed;

		// nowを基礎移動速度の基準に
		float now = m_MoveSpd / classBaseSpd;
		now --;
		now *= 100.0f;
		
		// As in the critical lines, -9999 is passed to SetParamText without conversion. Any other
		// compare speed goes through the same ratio-to-percent steps as the current value.
		float comp = -9999.0f;
		if( m_CompareParam.moveSpd != -9999.0f) {
			comp = m_CompareParam.moveSpd / classBaseSpd;
			comp --;
			comp *= 100.0f;
		}

		m_MoveSpdText.text = string.Empty;
		this.m_MoveSpdText.text += UIManager.GetUIText(100, Common.DEFINE.LANG_SETTING.NONE);
		this.m_MoveSpdText.text += " ";
		if( now >= 0.0f) {
			this.m_MoveSpdText.text += "+";
		}
		this.UIManager.SetParamText(ref this.m_MoveSpdText, now, comp, true, true);
	}
}
