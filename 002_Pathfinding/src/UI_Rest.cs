/*
 * Confirmation panel for resting. OK starts ExecRest on this component and hides the panel.
 * ExecRest fades out the screen and BGM, runs GameManager's rest process and a save, waits,
 * restores the map BGM, fades back in and clears the UI mode. Open hides the top UI, and both
 * ExecRest and Cancel turn it back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Rest : MonoBehaviour {

	private const float FADE_OUT_TIME = 1.0f;	// 暗転時間
	private const float FADE_WAIT_TIME = 5.0f;	// セーブ完了の待機時間
	private const float FADE_IN_TIME = 1.0f;	// 明転時間

	private UIManager UIManager = null;
	private CharacterManager CharacterManager = null;
	private FadeManager FadeManager = null;
	private ItemManager ItemManager = null;
	private GameManager GameManager = null;
	private MapManager MapManager = null;
	private AudioManager AudioManager = null;

	void Start () {
		this.UIManager = SingletonMonoBehaviour<UIManager>.Instance;
		this.CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
		this.FadeManager = SingletonMonoBehaviour<FadeManager>.Instance;
		this.ItemManager = SingletonMonoBehaviour<ItemManager>.Instance;
		this.GameManager = SingletonMonoBehaviour<GameManager>.Instance;
		this.MapManager = SingletonMonoBehaviour<MapManager>.Instance;
		this.AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;

		Close();

	}

	void Update () {
		
	}

	public void Open() {
		var cg = GetComponent<CanvasGroup>();
		cg.alpha = 1;
		cg.blocksRaycasts = true;

		this.UIManager.IsOpenTopUI = false;
	}

	public void Close() {
		var cg = GetComponent<CanvasGroup>();
		cg.alpha = 0;
		cg.blocksRaycasts = false;
	}

	public void Click_OK() {
		this.AudioManager.PlaySE("SE0010", 0.0f);
		StartCoroutine(ExecRest());
		this.Close();
	}
	public void Click_Cancel() {
		this.AudioManager.PlaySE("SE0010", 0.0f);
		this.UIManager.ChangeUIMode(Common.DEFINE.UI_MODE.NONE);
		this.Close();
		this.UIManager.IsOpenTopUI = true;
	}

	IEnumerator ExecRest() {

		// The BGM fades over 1.8 seconds, 0.8 longer than the 1-second screen fade, so the audio
		// is still fading when the rest process runs.
		this.AudioManager.FadeOutBGM(FADE_OUT_TIME+0.8f);
		// 暗転
		this.FadeManager.SetColor(Color.black);
		this.FadeManager.FadeOut(FADE_OUT_TIME, 0.0f);

		yield return new WaitForSeconds(FADE_OUT_TIME);

		this.AudioManager.PlaySE("SE0120", 0.0f);
		this.GameManager.ExecRestProcess();

		yield return null;	// アイテム変動遅延反映のため

		this.UIManager.IsOpenTopUI = true;	// 上部表示を有効化（HP全快したかもしれないので）


		//　セーブ（相変わらず本来同期で持たせるべきだが向こうが非同期なのでしゃあない）
		yield return StartCoroutine(this.GameManager.ExecSave());	// 同期で行う

		// 待機
		yield return new WaitForSeconds(FADE_WAIT_TIME);

		// 一応BGMを再生する（リバタイアでquest_id＝13を指定して気づく）
		int map_id = this.GameManager.CurrentMapID;
		string bgmName = this.MapManager.GetBGMName(map_id);
		// A map whose BGM name is "NONE" gets no BGM restart.
		if (bgmName != "NONE") {
			this.AudioManager.PlayBGM(bgmName, FADE_OUT_TIME+0.8f);
		}
		this.FadeManager.FadeIn(FADE_IN_TIME, 0.0f);

		yield return new WaitForSeconds(FADE_IN_TIME);

		// UIを非表示
		this.UIManager.ChangeUIMode(Common.DEFINE.UI_MODE.NONE);

		
	}
}
