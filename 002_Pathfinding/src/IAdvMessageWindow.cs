/*
 * Contract for a Utage message window: the manager initializes it, then notifies it of resets,
 * current-window switches, visibility and text changes.
 */
using UnityEngine;
using Utage;

//メッセージ基底
public interface IAdvMessageWindow
{	
	UnityEngine.GameObject gameObject { get; }

	// 初期化
	void OnInit(AdvMessageWindowManager windowManager);

	//リセット
	void OnReset(); 

	//現在のwindowになったとき
	void OnChangeCurrent(bool isCurrent);

	//表示状態の変更
	void OnChangeActive(bool isActive);

	//テキストを変更したとき (AdvTextControlから呼ばれる)
	void OnTextChanged(AdvMessageWindow window);
}
