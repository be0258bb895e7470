/*
 * Holds the game's persistent settings (language, fullscreen flag, volumes, adventure text speeds
 * and key bindings) in a singleton that survives scene loads and is backed by an ES3 file. Awake
 * either loads the saved ConfigData or, on first run, fills defaults with Init and saves them at
 * once, then raises IsEndInit. Start and Update keep the window at 1280x720 and in step with
 * IsFullScreen. Key bindings flow one way, from cInput into KeyBindDataList through
 * UpdateKeyBindDataList, and reach disk only through SaveConfigData.
 */
using Common;
using System.Collections.Generic;
using UnityEngine;

/*****************************************************************
* @brief  設定管理クラス
*****************************************************************/
public class ConfigManager : SingletonMonoBehaviour<ConfigManager>
{
	public DEFINE.LANG_SETTING Language;

	public bool IsFullScreen = true;

	public float BGMVolume;
	public float SEVolume;
	public float GameVoiceVolume;
	public float AdvVoiceVolume;
	public float AdvMsgSpeed;
	public float AdvAutoBrPageSpeed;
	public bool IsAdvPlayVoiceToNext;

	// キーバインド
	public List<KeyBindData> KeyBindDataList;

	/// <summary>
	/// Set only at the end of Awake, after the fields have been loaded or defaulted; code that
	/// reads the settings early should wait for IsEndInit.
	/// </summary>
	private bool m_IsEndInit = false;
	public bool IsEndInit
	{
		get { return m_IsEndInit; }
	}

	/// <summary>
	/// ES3 key under which the ConfigData object is stored, inside the file named by
	/// CONFIG_FILE_NAME.
	/// </summary>
	const string CONFIG_DATA_NAME = "Config";
	const string CONFIG_FILE_NAME = "ConfigData";

	/// <summary>
	/// Init this instance.
	/// </summary>
	public void Awake()
	{
		// A second ConfigManager destroys its whole GameObject and returns before touching any
		// settings, so the first instance's loaded values stay in effect.
		if (this != Instance)
		{
			Destroy(this.gameObject);
			return;
		}
		DontDestroyOnLoad(this.gameObject);

		if (IsDataExists())
        {
			LoadConfigData();
        }
        else
        {
			Init();
			// ここでセーブしておき、ゲーム起動時にconfigが存在しないことはなくなる。
			SaveConfigData();
		}

		m_IsEndInit = true;
	}

    private void Start()
    {
		// Applies the loaded fullscreen flag once at startup, always with the fixed 1280x720
		// resolution.
		Screen.SetResolution(1280, 720, IsFullScreen);
    }

    void Update()
	{
		// フルスクリーン設定と実際の状態が異なるときだけ、
		// 画面解像度1280 / 720を設定し直す
		if (IsFullScreen != Screen.fullScreen)
		{
			Screen.SetResolution(1280, 720, IsFullScreen);
		}
	}



	/// <summary>
	/// 初回起動時にのみ入力する。それ以外はLoadしたデータを入力する。
	/// </summary>
	public void Init()
	{
		//言語デフォルト設定
		Language = DEFINE.LANG_SETTING.EN;

		// Every field that LoadConfigData restores also gets a value here, so the first
		// SaveConfigData writes a complete record.
		IsFullScreen = true;
		BGMVolume = 1.0f;
		SEVolume = 1.0f;
		GameVoiceVolume = 1.0f;
		AdvVoiceVolume = 1.0f;
		AdvMsgSpeed = 0.33f;
		AdvAutoBrPageSpeed = -1f;
		IsAdvPlayVoiceToNext = true;

		//デフォルトキーコンフィグ
		KeyBindDataList = new List<KeyBindData>();

		// Bindings are added in the order below; each name is later the lookup key for cInput in
		// UpdateKeyBindDataList and for GetSettingKey.
		KeyBindData keyBindData = new KeyBindData();
		keyBindData.name = "HotKey00";
		keyBindData.key = "Q";
		KeyBindDataList.Add(keyBindData);

		keyBindData.name = "HotKey01";
		keyBindData.key = "W";
		KeyBindDataList.Add(keyBindData);

		keyBindData.name = "HotKey02";
		keyBindData.key = "E";
		KeyBindDataList.Add(keyBindData);

		keyBindData.name = "HotKey03";
		keyBindData.key = "R";
		KeyBindDataList.Add(keyBindData);

		keyBindData.name = "HotKey04";
		keyBindData.key = "Alpha1";
		KeyBindDataList.Add(keyBindData);

		keyBindData.name = "HotKey05";
		keyBindData.key = "Alpha2";
		KeyBindDataList.Add(keyBindData);

		keyBindData.name = "HotKey06";
		keyBindData.key = "Alpha3";
		KeyBindDataList.Add(keyBindData);

		keyBindData.name = "HotKey07";
		keyBindData.key = "Alpha4";
		KeyBindDataList.Add(keyBindData);


		keyBindData.name = "ChangeMode_Dash";
		keyBindData.key = "Space";
		KeyBindDataList.Add(keyBindData);

		keyBindData.name = "OpenSkillTree";
		keyBindData.key = "S";
		KeyBindDataList.Add(keyBindData);

		keyBindData.name = "OpenInventory";
		keyBindData.key = "I";
		KeyBindDataList.Add(keyBindData);

		keyBindData.name = "OpenMapView";
		keyBindData.key = "M";
		KeyBindDataList.Add(keyBindData);

		keyBindData.name = "ChangeQuestLog";
		keyBindData.key = "L";
		KeyBindDataList.Add(keyBindData);

		keyBindData.name = "ReturnTown";
		keyBindData.key = "T";
		KeyBindDataList.Add(keyBindData);

		keyBindData.name = "OpenPauseMenu";
		keyBindData.key = "O";
		KeyBindDataList.Add(keyBindData);

		keyBindData.name = "OpenAchieveMenu";
		keyBindData.key = "A";
		KeyBindDataList.Add(keyBindData);



	}

	/// <summary>
	/// isData = true の場合データは存在する
	/// </summary>
	public bool IsDataExists()
	{
		// Only the file's existence is checked, not whether it holds the Config key, so any file
		// with this name sends Awake down the load path.
		return ES3.FileExists(CONFIG_FILE_NAME);
	}

	public void LoadConfigData()
    {
		ConfigData data = ES3.Load<ConfigData>(CONFIG_DATA_NAME, CONFIG_FILE_NAME);
		Language = data.language;
		IsFullScreen = data.isFullScreen;
		BGMVolume = data.bgmVolume;
		SEVolume = data.seVolume;
		GameVoiceVolume = data.gameVoiceVolume;
		AdvVoiceVolume = data.advVoiceVolume;
		AdvMsgSpeed = data.advMsgSpeed;
		AdvAutoBrPageSpeed = data.advAutoBrPageSpeed;
		IsAdvPlayVoiceToNext = data.isAdvPlayVoiceToNext;

		// A new List is built so that later edits to KeyBindDataList do not change the loaded
		// ConfigData's list object.
		KeyBindDataList = new List<KeyBindData>(data.keyBindDataList);
	}

	public void SaveConfigData()
	{
		ConfigData data = new ConfigData();
		data.language = Language;
		data.isFullScreen = IsFullScreen;
		data.bgmVolume = BGMVolume;
		data.seVolume = SEVolume;
		data.gameVoiceVolume = GameVoiceVolume;
		data.advVoiceVolume = AdvVoiceVolume;
		data.advMsgSpeed = AdvMsgSpeed;
		data.advAutoBrPageSpeed = AdvAutoBrPageSpeed;
		data.isAdvPlayVoiceToNext = IsAdvPlayVoiceToNext;

		// Copied into a new List for the same reason, so the saved object does not share the live
		// list.
		data.keyBindDataList = new List<KeyBindData>(KeyBindDataList);
		ES3.Save<ConfigData>(CONFIG_DATA_NAME, data, CONFIG_FILE_NAME);
	}

	/// <summary>
	/// キーコンフィグ内で変更されうる、キーバインドデータリストを更新する
	/// </summary>
	public void UpdateKeyBindDataList()
	{
		// Refreshes each binding's key text from cInput by its name and keeps the list order;
		// nothing is saved here, so call SaveConfigData afterwards to persist the change.
		for (int i = 0; i<KeyBindDataList.Count; i++)
		{
			KeyBindData keyBindData = KeyBindDataList[i];

			keyBindData.key = cInput.GetText(keyBindData.name);

			// The local copy is written back by index so that the list holds the updated entry.
			KeyBindDataList[i]= keyBindData;
		}
	}

	public string GetSettingKey(string name)
	{
		// Linear search that returns the first matching name; an unknown name yields the string
		// "None" rather than null.
		foreach (var bindData in KeyBindDataList)
		{
			if (bindData.name == name)
			{
				return bindData.key;
			}
		}

		return "None";
	}

}
