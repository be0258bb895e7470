/*
 * Plays the startup splash. It waits until the config and audio manager singletons exist and
 * finish initialising, fades in a logo, and plays one of four voice lines at random. It holds for
 * a time the player can cut short with a mouse click, fades to black, then loads the Title scene
 * in the background and activates it once loading reaches 0.9. iTween ValueTo drives the alpha by
 * calling the UpdateTween_ methods by name on each update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Startup_Main : MonoBehaviour
{
	private const float TWEEN_TIME = 0.75f;
	private const float TWEEN_WAIT = 2.3f;

	[SerializeField]
	private CanvasGroup jp00;
	[SerializeField]
	private CanvasGroup jp01;
	[SerializeField]
	private CanvasGroup jp02;
	[SerializeField]
	private CanvasGroup belvinix_logo;
	[SerializeField]
	private CanvasGroup fade_black;
	[SerializeField]
	private CanvasGroup mg_logo;
	[SerializeField]
	private CanvasGroup mg_warning;

	private ConfigManager ConfigManager;
	private AudioManager AudioManager;

	private float waitTime;

	void Awake()
	{
		Application.targetFrameRate = 60;
	}

	void Start()
	{
		StartCoroutine(_Start());
	}

	void Update()
	{

	}

	private IEnumerator _Start()
	{
		// Polls once per frame: the instance is null until the singleton exists, and only then can
		// its IsEndInit be read.
		while (SingletonMonoBehaviour<ConfigManager>.Instance == null) {
			yield return null;
		}
		ConfigManager = SingletonMonoBehaviour<ConfigManager>.Instance;
		while (!ConfigManager.IsEndInit) {
			yield return null;
		}

		while (SingletonMonoBehaviour<AudioManager>.Instance == null) {
			yield return null;
		}
		AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;
		while (!AudioManager.IsEndInit) {
			yield return null;
		}

		yield return new WaitForSeconds(0.5f);

		// 各種画像の表示
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", TWEEN_TIME, "onupdatetarget", this.gameObject, "onupdate", "UpdateTween_Alpha_belvinixLogo", "easeType", iTween.EaseType.linear));

		// Holds the splash for 3.3 s in total, counting from the start of the 0.75 s fade-in.
		waitTime = TWEEN_WAIT + 1f;
		switch (Random.Range(0,4)) {
			case 0: AudioManager.PlayGameVoice("cmnv_riru_1000", 1.25f); break;
			case 1: AudioManager.PlayGameVoice("cmnv_tany_1000", 1.25f); break;
			case 2: AudioManager.PlayGameVoice("cmnv_soph_1000", 1.25f); break;
			case 3: AudioManager.PlayGameVoice("cmnv_mimi_1000", 1.25f); break;
		}
		
		while (waitTime > 0f) {
			waitTime -= Time.deltaTime;
			// A click can skip only once 1.15 s or less remain. Starting from 3.3 s, that is after
			// 2.15 s, well after the logo has fully faded in.
			if (waitTime <= 1.15f) {
				if (Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyDown(KeyCode.Mouse1)) {
					waitTime = 0f;
				}
			}
			yield return null;
		}

		// フェードアウト
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", TWEEN_TIME, "onupdatetarget", this.gameObject, "onupdate", "UpdateTween_Alpha_fadeBlack", "easeType", iTween.EaseType.linear));

		// One second is longer than the 0.75 s fade, so the screen is fully black before the scene
		// load starts.
		yield return new WaitForSeconds(1f);

		// タイトルへ移動
		AsyncOperation ao = SceneManager.LoadSceneAsync("Title");
		// While activation is off, progress stops at 0.9, so the loop below waits for loading to
		// finish without switching scenes early.
		ao.allowSceneActivation = false;

		while (ao.progress < 0.9f) {
			yield return null;
		}

		ao.allowSceneActivation = true;
	}

	#region >>===== tween =====
	private void UpdateTween_Alpha_jp00(float value)
	{
		jp00.alpha = value;
	}

	private void UpdateTween_Alpha_jp01(float value)
	{
		jp01.alpha = value;
	}

	private void UpdateTween_Alpha_jp02(float value)
	{
		jp02.alpha = value;
	}

	private void UpdateTween_Alpha_belvinixLogo(float value)
	{
		belvinix_logo.alpha = value;
	}

	private void UpdateTween_Alpha_fadeBlack(float value)
	{
		fade_black.alpha = value;
	}

	private void UpdateTween_Alpha_mgLogo(float value)
	{
		mg_logo.alpha = value;
	}

	private void UpdateTween_Alpha_mgWarning(float value)
	{
		mg_warning.alpha = value;
	}

	private void OnDestroy()
	{
		// Stops any running tweens on this object, so no callback runs after the object is
		// destroyed.
		iTween.Stop(this.gameObject);
	}
	#endregion
}
