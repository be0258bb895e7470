using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Common;
using static Common.DEFINE;

/// <summary>
/// One objective line inside a quest log entry: text and checkbox track a single index of the
/// quest's state values.
/// </summary>
public class UI_QuestDescriptionEntry : MonoBehaviour {

	//GameManager参照
	private GameManager GameManager = null;

	private bool m_IsEndInit;	// 初期化終了したか
	private bool m_IsRunningSetData;	// 実行中

	private bool m_IsClearEntry;	// クリア条件を満たしているか

	/// <summary>
	/// -1 means SetData has not finished; Update does nothing until then.
	/// </summary>
	private int m_QuestID = -1;
	private int m_StateValue;
	private int m_Index;


	[SerializeField] Image m_ClearCheckbox = null;

	[SerializeField] Text m_Description = null;


	private readonly Color32 COLOR_NORMAL = new Color32(0xff, 0xff, 0xff, 0xff);
	private readonly Color32 COLOR_CLEARED = new Color32(0xff, 0xff, 0x80, 0xff);

	void Start () {
		this.GameManager = SingletonMonoBehaviour<GameManager>.Instance;
		// Marks Start as done so a SetData coroutine waiting on m_IsEndInit can continue;
		// GameManager is needed before drawing.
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


		QuestState state = this.GameManager.GetQuestState(m_QuestID);
		// A quest cleared this frame is out of the log (quest_id -1, no values) until the log destroys this entry.
		if (state.quest_id == -1) {
			return;
		}

		bool isUpdateFlag = false;
		// 状態変数
		if (m_StateValue != state.values[m_Index]) {
			m_StateValue = state.values[m_Index];
			isUpdateFlag = true;
		}
		// クリアフラグ
		if (m_IsClearEntry != IsClearEntry()) {
			m_IsClearEntry = IsClearEntry();
			isUpdateFlag = true;
		}

		if (isUpdateFlag) {	// 変化があった場合
			Update_Draw();
		}
	}


	//=========================================================
	// 描画に関する更新
	//=========================================================
	void Update_Draw() {

		m_Description.text = this.GameManager.GetQuestDescription(m_QuestID, m_Index, m_StateValue, LANG_SETTING.NONE);

		if (m_IsClearEntry) {
			m_ClearCheckbox.enabled = true;
			m_Description.color = COLOR_CLEARED;
		} else {
			m_ClearCheckbox.enabled = false;
			m_Description.color = COLOR_NORMAL;
		}
	}


	//=========================================================
	// スイッチオン判定
	//=========================================================
	public bool IsClearEntry() {
		return this.GameManager.CheckClearQuestState(m_QuestID, m_Index);
	}


	//=========================================================
	// 表示項目の設定
	//=========================================================
	public IEnumerator SetData(int quest_id, int index, int stateValue) {

		// A second SetData while one is still waiting is dropped, not queued.
		if (m_IsRunningSetData) {
			yield break;
		}
		m_IsRunningSetData = true;

		var cg = GetComponent<CanvasGroup>();
		cg.alpha = 0;
		cg.blocksRaycasts = false;
		// Waits for Start because the entry may be instantiated and set up in the same frame,
		// before GameManager is assigned.
		while(!m_IsEndInit) {
			yield return null;
		}
		// Quest ID is written last among the checks Update relies on, so polling starts only with
		// a full set of data.
		m_QuestID = quest_id;
		m_Index = index;
		m_StateValue = stateValue;

		Update_Draw();
		
		cg.alpha = 1;
		cg.blocksRaycasts = true;
		m_IsRunningSetData = false;
	}
}
