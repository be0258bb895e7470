/*
 * One quest block in the log. SetData hides the block and waits for Start. It destroys the block
 * when ParamManager has no parameters for the id. Otherwise it creates one description line per
 * non-NONE target type, waiting for each line's setup in turn. Once m_QuestID is stored, Update
 * treats the quest as cleared when every child line reports cleared. A change in that result
 * redraws the name colour and the report-target text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Common;
using static Common.DEFINE;

public class UI_QuestLogEntry : MonoBehaviour {

	//GameManager参照
	private GameManager GameManager = null;
	private ParamManager ParamManager = null;
	private CharacterManager CharacterManager = null;
	private UIManager UIManager = null;

	private bool m_IsEndInit;	// 初期化終了したか
	private bool m_IsQuestClear;	// クエストをクリアしているか

	private int m_QuestID = -1;

	[SerializeField] Text m_QuestName = null;		// クエスト名Text
	[SerializeField] Text m_ReportTarget = null;	// 報告ターゲットText

	[SerializeField] GameObject m_EntryPrefab = null;


	private readonly Color32 COLOR_NORMAL = new Color32(0xff, 0xff, 0xff, 0xff);
	private readonly Color32 COLOR_CLEARED = new Color32(0xff, 0xff, 0x80, 0xff);

	void Start () {
		this.GameManager = SingletonMonoBehaviour<GameManager>.Instance;
		this.ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;
		this.CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
		this.UIManager = SingletonMonoBehaviour<UIManager>.Instance;
		
		// Hidden until the quest is cleared and has a report character.
		m_ReportTarget.enabled = false;

		m_IsEndInit = true;

		Update_Draw();
	}
	
	void Update () {
		// ゲームステップがGAME_MAIN以外なら探してみるだけ無駄なので無視
		if (this.GameManager.GetGameStep() != GAME_STEP.GAME_MAIN &&
			this.GameManager.GetGameStep() != GAME_STEP.UI_MAIN) {
			return;
		}

		// まだセットできてなかったら返す
		if (m_QuestID == -1) {
			return;
		}

		// クリア判定
		bool checkCompFlag = true;
		// With no child lines the loop never runs, and the quest reads as cleared.
		var list = GetComponentsInChildren<UI_QuestDescriptionEntry>();

		foreach (var entry in list) {
			if (!entry.IsClearEntry()) {
				checkCompFlag = false;
				break;
			}
		}

		if (m_IsQuestClear != checkCompFlag) {
			m_IsQuestClear = checkCompFlag;
			Update_Draw();
		}
	}

	//=========================================================
	// 描画に関する更新
	//=========================================================
	void Update_Draw() {

		if (m_IsQuestClear) {
			m_QuestName.color = COLOR_CLEARED;
			QuestState state = this.GameManager.GetQuestState(m_QuestID);

			// A report_Char_id of -1 means there is no report character, so the label stays
			// hidden.
			if (state.report_Char_id != -1) {
				string charName = this.CharacterManager.GetCharName(state.report_Char_id, LANG_SETTING.NONE);

				m_ReportTarget.enabled = true;

				var configManager = SingletonMonoBehaviour<ConfigManager>.Instance;

				// 言語に合わせるため
				switch (configManager.Language) {
					case LANG_SETTING.JP :
						m_ReportTarget.text = charName + this.UIManager.GetUIText(282, LANG_SETTING.NONE);
						break;
					case LANG_SETTING.EN :
						m_ReportTarget.text = this.UIManager.GetUIText(282, LANG_SETTING.NONE) + charName;
						break;
					case LANG_SETTING.ZH_CN :
						m_ReportTarget.text = charName + this.UIManager.GetUIText(282, LANG_SETTING.NONE);
						break;
				}

				m_ReportTarget.color = COLOR_CLEARED;
			} else {
				m_ReportTarget.enabled = false;
			}
		} else {
			m_QuestName.color = COLOR_NORMAL;
			m_ReportTarget.enabled = false;
		}
	}


	//=========================================================
	// 表示項目の設定
	//=========================================================
	public IEnumerator SetData(int quest_id) {
		// 見えなくする
		var cg = GetComponent<CanvasGroup>();
		cg.alpha = 0;
		cg.blocksRaycasts = false;

		while (!m_IsEndInit) {
			yield return null;
		}

		// 無効なIDだった場合
		if (this.ParamManager.GetQuestParam(quest_id) == null ) {

			Destroy(this.gameObject);	// 削除
			yield break;				// 処理終了
		}

		QuestState state = this.GameManager.GetQuestState(quest_id);
		QUEST_TARGET_TYPE[] targetTypes = this.GameManager.GetQuestTargetTypes(quest_id);

		// 有効な項目が入っているインデックスの数だけ生成
		for (int i = 0; i < targetTypes.Length; i++) {
			if (targetTypes[i] != QUEST_TARGET_TYPE.NONE) {
				int stateValue = state.values[i];
				// Lines are created one at a time, in target order. m_QuestID stays -1 until all
				// of them exist, so Update never judges clearance on a partial set.
				yield return StartCoroutine(CreateEntry(quest_id, i, stateValue));
			}
		}

		// クエスト名
		m_QuestName.text = this.GameManager.GetQuestName(quest_id, LANG_SETTING.NONE);

		m_QuestID = quest_id;

		// 見えるようにする
		cg.alpha = 1;
		cg.blocksRaycasts = true;

	}

	IEnumerator CreateEntry(int quest_id, int index, int stateValue) {

		var entryObj = Instantiate(m_EntryPrefab, transform);
		var entry = entryObj.GetComponent<UI_QuestDescriptionEntry>();
		
		yield return StartCoroutine(entry.SetData(quest_id, index, stateValue));
		
	}
}
