using System.Collections;
using UnityEngine;

/*****************************************************************
* @brief  サウンド管理クラス
*****************************************************************/
public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
	private const string RESOURCE_PATH_BGM = "Audio/BGM/";
	private const string RESOURCE_PATH_SE = "Audio/SE/";
	private const string RESOURCE_PATH_VOICE = "Audio/Voice/";
	// "NONE" means no sound.
	private const string SOUND_NONE = "NONE";

	private ConfigManager ConfigManager;

	private AudioSource m_BGMSource;
	private AudioSource m_SESource;
	private AudioSource m_GameVoiceSource;
	private AudioSource m_AdvVoiceSource;

	private string m_BGMName = SOUND_NONE;
	// Volume rate of the BGM while it changes or fades (0 to 1).
	private float m_BGMRate = 1f;
	private Coroutine m_BGMCoroutine;

	private bool m_IsEndInit = false;
	public bool IsEndInit
	{
		get { return m_IsEndInit; }
	}

	private void Awake()
	{
		if (this != Instance)
		{
			Destroy(this.gameObject);
			return;
		}
		DontDestroyOnLoad(this.gameObject);

		m_BGMSource = CreateSource(true);
		m_SESource = CreateSource(false);
		m_GameVoiceSource = CreateSource(false);
		m_AdvVoiceSource = CreateSource(false);
	}

	private void Start()
	{
		StartCoroutine(_Init());
	}

	private IEnumerator _Init()
	{
		// The volumes come from the config, so it must be ready first.
		while (SingletonMonoBehaviour<ConfigManager>.Instance == null) {
			yield return null;
		}
		ConfigManager = SingletonMonoBehaviour<ConfigManager>.Instance;
		while (!ConfigManager.IsEndInit) {
			yield return null;
		}

		ChangeVolumeFromConfig();
		m_IsEndInit = true;
	}

	private AudioSource CreateSource(bool isLoop)
	{
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.loop = isLoop;
		return source;
	}

	/// <summary>
	/// 設定の音量を、再生中と次に再生する音に反映する
	/// </summary>
	public void ChangeVolumeFromConfig()
	{
		if (ConfigManager == null) {
			ConfigManager = SingletonMonoBehaviour<ConfigManager>.Instance;
		}
		m_BGMSource.volume = ConfigManager.BGMVolume * m_BGMRate;
		m_SESource.volume = ConfigManager.SEVolume;
		m_GameVoiceSource.volume = ConfigManager.GameVoiceVolume;
		m_AdvVoiceSource.volume = ConfigManager.AdvVoiceVolume;
	}

	/// <summary>
	/// BGMを time 秒かけて切り替える。同じBGMが再生中なら何もしない。
	/// </summary>
	public void PlayBGM(string name, float time)
	{
		if (name == SOUND_NONE) {
			FadeOutBGM(time);
			return;
		}
		if (name == m_BGMName && m_BGMSource.isPlaying) {
			return;
		}

		m_BGMName = name;
		ChangeBGMCoroutine(_ChangeBGM(name, time));
	}

	private IEnumerator _ChangeBGM(string name, float time)
	{
		if (m_BGMSource.isPlaying) {
			yield return _FadeBGM(time);
			m_BGMSource.Stop();
		}

		m_BGMRate = 1f;
		m_BGMSource.clip = Resources.Load<AudioClip>(RESOURCE_PATH_BGM + name);
		m_BGMSource.volume = ConfigManager.BGMVolume;
		m_BGMSource.Play();
		m_BGMCoroutine = null;
	}

	/// <summary>
	/// BGMを time 秒かけてフェードアウトし、停止する
	/// </summary>
	public void FadeOutBGM(float time)
	{
		m_BGMName = SOUND_NONE;
		if (!m_BGMSource.isPlaying) {
			return;
		}
		ChangeBGMCoroutine(_FadeOutBGM(time));
	}

	private IEnumerator _FadeOutBGM(float time)
	{
		yield return _FadeBGM(time);
		m_BGMSource.Stop();
		m_BGMCoroutine = null;
	}

	private IEnumerator _FadeBGM(float time)
	{
		float startRate = m_BGMRate;
		for (float elapsed = 0f; elapsed < time; elapsed += Time.deltaTime) {
			m_BGMRate = startRate * (1f - elapsed / time);
			m_BGMSource.volume = ConfigManager.BGMVolume * m_BGMRate;
			yield return null;
		}
		m_BGMRate = 0f;
		m_BGMSource.volume = 0f;
	}

	/// <summary>
	/// BGMを即座に停止する
	/// </summary>
	public void StopBGM()
	{
		ChangeBGMCoroutine(null);
		m_BGMName = SOUND_NONE;
		m_BGMSource.Stop();
	}

	private void ChangeBGMCoroutine(IEnumerator routine)
	{
		if (m_BGMCoroutine != null) {
			StopCoroutine(m_BGMCoroutine);
			m_BGMCoroutine = null;
		}
		if (routine != null) {
			m_BGMCoroutine = StartCoroutine(routine);
		}
	}

	public void PlaySE(string name, float delay = 0f)
	{
		PlayOneShot(m_SESource, RESOURCE_PATH_SE, name, delay);
	}

	public void PlayGameVoice(string name, float delay = 0f)
	{
		PlayOneShot(m_GameVoiceSource, RESOURCE_PATH_VOICE, name, delay);
	}

	public void PlayAdvVoice(string name)
	{
		PlayOneShot(m_AdvVoiceSource, RESOURCE_PATH_VOICE, name, 0f);
	}

	private void PlayOneShot(AudioSource source, string path, string name, float delay)
	{
		if (name == SOUND_NONE) {
			return;
		}
		AudioClip clip = Resources.Load<AudioClip>(path + name);
		if (delay > 0f) {
			StartCoroutine(_PlayDelayed(source, clip, delay));
		}
		else {
			source.PlayOneShot(clip);
		}
	}

	private IEnumerator _PlayDelayed(AudioSource source, AudioClip clip, float delay)
	{
		yield return new WaitForSeconds(delay);
		source.PlayOneShot(clip);
	}
}
