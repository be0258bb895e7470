/*
 * Lists accepted quests. It keeps a copy of GameManager.QuestStateList and rebuilds whenever the
 * two lists differ in count or in quest_id at any position. A rebuild destroys every
 * UI_QuestLogEntry under the parent and creates one per quest, in list order. Minimum mode swaps
 * the scroll view for a compact object and suspends rebuilds.
 */
using System.Collections.Generic;
using UnityEngine;

using Common;
using static Common.DEFINE;

public class UI_QuestLog : MonoBehaviour {

	//GameManager参照
	private GameManager GameManager = null;

	private bool m_IsMinimumMode;	// 簡易表示
	/// <summary>
	/// This is a separate list, so later changes on the manager's side show up as differences.
	/// </summary>
	private List<QuestState> m_QuestStateList;	// 描画更新判定のためのクエストID

	[SerializeField] GameObject m_ScrollViewObj = null;
	[SerializeField] GameObject m_MinimumModeObj = null;
	[SerializeField] GameObject m_EntryPrefab = null;	// Entryプレハブ参照
	[SerializeField] GameObject m_EntryParent = null;	// Entryを生成する親


	void Start () {
		this.GameManager = SingletonMonoBehaviour<GameManager>.Instance;

		m_QuestStateList = new List<QuestState>();

		Update_MinimumMode();
	}

	void Update () {

		// モードが違う場合
		if (m_IsMinimumMode != this.GameManager.IsMinimumQuestLogUI) {
			m_IsMinimumMode = this.GameManager.IsMinimumQuestLogUI;
			Update_MinimumMode();
		}

		// 表示更新判定
		if (CheckUpdateDraw()) {
			// 更新
			m_QuestStateList = new List<QuestState>(this.GameManager.QuestStateList);
			DestroyEntry();
			foreach (QuestState state in m_QuestStateList) {

				CreateEntry(state.quest_id);
				
			}
		}
	}

	// 節約表示モードかによって有効化を切り替え
	void Update_MinimumMode() {
		if (m_IsMinimumMode) {
			m_ScrollViewObj.SetActive(false);
			m_MinimumModeObj.SetActive(true);
		} else {
			m_ScrollViewObj.SetActive(true);
			m_MinimumModeObj.SetActive(false);
		}
	}

	// 表示更新判定
	bool CheckUpdateDraw() {
		// 簡易表示モードの場合は更新しない
		if (m_IsMinimumMode) {
			return false;
		}
		// ゲームマネージャの引き受け中のクエストIDリストと自分の保持しているリストを比較
		List<QuestState> gameStateList = this.GameManager.QuestStateList;
		// 数が違う場合は描画更新
		if (m_QuestStateList.Count != gameStateList.Count) {
			return true;
		}
		// 中身が違ったら更新
		for (int i=0; i<m_QuestStateList.Count; i++) {
			QuestState state = m_QuestStateList[i];
			if (state.quest_id != gameStateList[i].quest_id) {
				return true;
			}
		}

		return false;
	}

	// エントリー生成
	void CreateEntry(int quest_id) {

		var entryObj = Instantiate(m_EntryPrefab, m_EntryParent.transform);
		var entry = entryObj.GetComponent<UI_QuestLogEntry>();
		
		StartCoroutine(entry.SetData(quest_id));
	}
	// エントリー削除
	void DestroyEntry() {
		var entryList = m_EntryParent.GetComponentsInChildren<UI_QuestLogEntry>();
		foreach(var entry in entryList) {
			Destroy(entry.gameObject);
		}
	}

	public void OnClickMinimumButton() {
		// This only flips the flag. Update notices the difference on the next frame and switches
		// the objects.
		this.GameManager.IsMinimumQuestLogUI = !this.GameManager.IsMinimumQuestLogUI;
	}
}
