/*
 * Keeps the config screen's widgets and ConfigManager in step in both directions. Widget callbacks
 * write straight to ConfigManager, and volume changes are sent to AudioManager at once. Start
 * copies every setting into a private field. Each frame, Update compares those copies with
 * ConfigManager and redraws only the widget whose value changed, so a change made anywhere, such
 * as by OnClick_Default, shows on the next frame. OK saves the config and closes the parent
 * UI_Config. Cancel reloads the saved config and reapplies the volumes. A short countdown limits
 * how often a volume slider plays a test sound.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// コンフィグ画面
/// </summary>
public class UI_ConfigPrefab : MonoBehaviour
{
    // CONST
    const float SOUND_TEST_DELAY = 0.25f;

    // Manager系
    private ConfigManager ConfigManager;
    private AudioManager AudioManager;
    private GameManager GameManager;

    // AudioManagerに存在する変数
    private float m_BGMVol = -1;
    /// <summary>
    /// Like m_BGMVol above, these start at -1 and are replaced in Start by ConfigManager's values.
    /// Update compares each copy with ConfigManager to spot changes.
    /// </summary>
    private float m_SEVol = -1;
    private float m_GameVoiceVol = -1;
    private float m_AdvVoiceVol = -1;

    // AudioManager等に存在しない変数
    private float m_SoundTestDelay;
    /// <summary>
    /// When set by the buttons, message speed holds 0, 0.33, 0.66 or 1, and auto page holds -1, 0,
    /// 0.5 or 1, with -1 shown as Off.
    /// </summary>
    private float m_AdvMsgSpeed;
    private float m_AdvAutoBrPageSpeed;
    private bool m_IsAdvPlayVoiceToNext;

    // UI系
    [SerializeField]
    Toggle m_FullScreenToggle = default;
    [SerializeField]
    Toggle m_WindowToggle = default;

    [SerializeField]
    Slider m_BGMVolSlider = default;
    [SerializeField]
    Text m_BGMVolValue = default;

    [SerializeField]
    Slider m_SEVolSlider = default;
    [SerializeField]
    Text m_SEVolValue = default;

    [SerializeField]
    Slider m_GameVoiceVolSlider = default;
    [SerializeField]
    Text m_GameVoiceVolValue = default;

    [SerializeField]
    Slider m_AdvVoiceVolSlider = default;
    [SerializeField]
    Text m_AdvVoiceVolValue = default;

    [SerializeField]
    Toggle m_MessageSpeedToggle_Slow = default;
    [SerializeField]
    Toggle m_MessageSpeedToggle_Normal = default;
    [SerializeField]
    Toggle m_MessageSpeedToggle_Fast = default;
    [SerializeField]
    Toggle m_MessageSpeedToggle_Nowait = default;

    [SerializeField]
    Toggle m_AutoBrPageSpeedToggle_Off = default;
    [SerializeField]
    Toggle m_AutoBrPageSpeedToggle_Slow = default;
    [SerializeField]
    Toggle m_AutoBrPageSpeedToggle_Normal = default;
    [SerializeField]
    Toggle m_AutoBrPageSpeedToggle_Fast = default;

    [SerializeField]
    Toggle m_PlayVoiceToNextTobble_On = default;
    [SerializeField]
    Toggle m_PlayVoiceToNextTobble_Off = default;

    [SerializeField]
    Dropdown m_LanguageUI = default;

    /// <summary>
    /// 起動時処理
    /// </summary>
    void Start()
    {
        ConfigManager = SingletonMonoBehaviour<ConfigManager>.Instance;
        AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;

        // Starts the test-sound countdown, so no sample sound can play during the first 0.25 s.
        m_SoundTestDelay = SOUND_TEST_DELAY;

        Update_Screen();

        m_BGMVol = ConfigManager.BGMVolume;
        m_SEVol = ConfigManager.SEVolume;
        m_GameVoiceVol = ConfigManager.GameVoiceVolume;
        m_AdvVoiceVol = ConfigManager.AdvVoiceVolume;
        m_AdvMsgSpeed = ConfigManager.AdvMsgSpeed;
        m_AdvAutoBrPageSpeed = ConfigManager.AdvAutoBrPageSpeed;
        m_IsAdvPlayVoiceToNext = ConfigManager.IsAdvPlayVoiceToNext;

        Update_BGMVol();
        Update_SEVol();
        Update_GameVoiceVol();
        Update_AdvVoiceVol();
        Update_MessageSpeed();
        Update_AutoBrPageSpeed();
        Update_PlayVoiceToNext();

        Update_LanguageUI();
        // Runs after the first Update_LanguageUI pass, so only two options remain. Later passes
        // relabel indices 0 and 1, and the case 2 branch is no longer reached.
        m_LanguageUI.options.RemoveAt(2);
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    void Update()
    {
        // スクリーンに関して更新処理
        if (ConfigManager.IsFullScreen && !m_FullScreenToggle.isOn)
        {
            // The config says full screen but that toggle is off, so the toggle is turned on; the
            // window branch below is the mirror case. Once the toggle matches, neither branch
            // runs.
            Update_Screen();
        }
        else if (!ConfigManager.IsFullScreen && !m_WindowToggle.isOn)
        {
            Update_Screen();
        }

        // BGM音量に関して更新処理
        if (m_BGMVol != ConfigManager.BGMVolume)
        {
            // Every setting below follows the same pattern: copy the new value first, then redraw,
            // so the check is false again on the next frame.
            m_BGMVol = ConfigManager.BGMVolume;
            Update_BGMVol();
        }

        // SE音量に関して更新処理
        if (m_SEVol != ConfigManager.SEVolume)
        {
            m_SEVol = ConfigManager.SEVolume;
            Update_SEVol();
        }

        // GAMEVO音量に関して更新処理
        if (m_GameVoiceVol != ConfigManager.GameVoiceVolume)
        {
            m_GameVoiceVol = ConfigManager.GameVoiceVolume;
            Update_GameVoiceVol();
        }

        // ADVVO音量に関して更新処理
        if (m_AdvVoiceVol != ConfigManager.AdvVoiceVolume)
        {
            m_AdvVoiceVol = ConfigManager.AdvVoiceVolume;
            Update_AdvVoiceVol();
        }

        // ADV表示速度に関して更新処理
        if (m_AdvMsgSpeed != ConfigManager.AdvMsgSpeed)
        {
            m_AdvMsgSpeed = ConfigManager.AdvMsgSpeed;
            Update_MessageSpeed();
        }

        // ADVオート改頁待機時間に関して更新処理
        if (m_AdvAutoBrPageSpeed != ConfigManager.AdvAutoBrPageSpeed)
        {
            m_AdvAutoBrPageSpeed = ConfigManager.AdvAutoBrPageSpeed;
            Update_AutoBrPageSpeed();
        }

        // 改頁時のボイス再生設定に関して更新処理
        if (m_IsAdvPlayVoiceToNext != ConfigManager.IsAdvPlayVoiceToNext)
        {
            m_IsAdvPlayVoiceToNext = ConfigManager.IsAdvPlayVoiceToNext;
            Update_PlayVoiceToNext();
        }
        
        // ボイスタイマーの更新処理
        if (m_SoundTestDelay >= 0)
            m_SoundTestDelay -= Time.deltaTime;
    }

    /// <summary>
    /// スクリーン設定更新処理
    /// </summary>
    void Update_Screen()
    {
        if (ConfigManager.IsFullScreen)
        {
            m_FullScreenToggle.isOn = true;
        }
        else
        {
            m_WindowToggle.isOn = true;
        }
    }

    /// <summary>
    /// BGM_Volume更新処理
    /// </summary>
    void Update_BGMVol()
    {
        // Example: a volume of 0.755 shows as 75, because the cast to int truncates 75.5.
        m_BGMVolSlider.value = m_BGMVol;

        int volume = 0;
        volume = (int)(m_BGMVol * 100.0f);

        m_BGMVolValue.text = volume.ToString();
    }

    /// <summary>
    /// SE_Volume更新処理
    /// </summary>
    void Update_SEVol()
    {
        m_SEVolSlider.value = m_SEVol;

        int volume = 0;
        volume = (int)(m_SEVol * 100.0f);

        m_SEVolValue.text = volume.ToString();
    }

    /// <summary>
    /// GAMEVO_Volume更新処理
    /// </summary>
    void Update_GameVoiceVol()
    {
        m_GameVoiceVolSlider.value = m_GameVoiceVol;

        int volume = 0;
        volume = (int)(m_GameVoiceVol * 100.0f);

        m_GameVoiceVolValue.text = volume.ToString();
    }

    /// <summary>
    /// ADVVO_Volume更新処理
    /// </summary>
    void Update_AdvVoiceVol()
    {
        m_AdvVoiceVolSlider.value = m_AdvVoiceVol;

        int volume = 0;
        volume = (int)(m_AdvVoiceVol * 100.0f);

        m_AdvVoiceVolValue.text = volume.ToString();
    }

    /// <summary>
    /// メッセージ表示速度の更新処理
    /// </summary>
    void Update_MessageSpeed()
    {
        // Buckets the speed as [0, 0.33) Slow, [0.33, 0.66) Normal, [0.66, 1) Fast and 1 or more
        // Nowait. A value of 0.5 turns on Normal, while a negative value turns on no toggle.
        if(m_AdvMsgSpeed >= 0.0f && m_AdvMsgSpeed < 0.33f)
        {
            m_MessageSpeedToggle_Slow.isOn = true;
        }
        else if (m_AdvMsgSpeed >= 0.33f  && m_AdvMsgSpeed < 0.66f)
        {
            m_MessageSpeedToggle_Normal.isOn = true;
        }
        else if (m_AdvMsgSpeed >= 0.66f && m_AdvMsgSpeed < 1.0f)
        {
            m_MessageSpeedToggle_Fast.isOn = true;
        }
        else if (m_AdvMsgSpeed >= 1.0f)
        {
            m_MessageSpeedToggle_Nowait.isOn = true;
        }
    }

    /// <summary>
    /// オート改頁待機時間の更新処理
    /// </summary>
    void Update_AutoBrPageSpeed()
    {
        // Unlike message speed, negative values land in the final else as Off, so the -1 written
        // by OnClick_AutoBrPageSpeed(0) shows Off. A value of 0.0 shows Slow and 0.7 shows Normal.
        if (m_AdvAutoBrPageSpeed >= 0.0f && m_AdvAutoBrPageSpeed < 0.5f)
        {
            m_AutoBrPageSpeedToggle_Slow.isOn = true;
        }
        else if (m_AdvAutoBrPageSpeed >= 0.5f && m_AdvAutoBrPageSpeed < 1.0f)
        {
            m_AutoBrPageSpeedToggle_Normal.isOn = true;
        }
        else if (m_AdvAutoBrPageSpeed >= 1.0f)
        {
            m_AutoBrPageSpeedToggle_Fast.isOn = true;
        }
        else
        {
            m_AutoBrPageSpeedToggle_Off.isOn = true;
        }
    }

    /// <summary>
    /// 改頁時に次のメッセージを再生するかの更新処理
    /// </summary>
    void Update_PlayVoiceToNext()
    {
        if(m_IsAdvPlayVoiceToNext)
        {
            m_PlayVoiceToNextTobble_On.isOn = true;
        }
        else
        {
            m_PlayVoiceToNextTobble_Off.isOn = true;
        }
    }

    /// <summary>
    /// 言語の更新処理
    /// </summary>
    void Update_LanguageUI()
    {
        // Each caption comes from UIManager by a fixed text id. The loop writes each option back
        // by index so the dropdown holds the new label.
        UIManager UIManager = SingletonMonoBehaviour<UIManager>.Instance;

        // テキスト格納
        for (int idx = 0; idx < m_LanguageUI.options.Count; idx++)
        {
            var option = m_LanguageUI.options[idx];
            switch(idx)
            {
                case 0: option.text = UIManager.GetUIText(3041, Common.DEFINE.LANG_SETTING.NONE); break;
                case 1: option.text = UIManager.GetUIText(3042, Common.DEFINE.LANG_SETTING.NONE); break;
                case 2: option.text = UIManager.GetUIText(3043, Common.DEFINE.LANG_SETTING.NONE); break;
            }
            m_LanguageUI.options[idx] = option;
        }

        // 今選択されている言語をUIに反映する
        int val = (int)ConfigManager.Language;

        // The language enum value is used directly as the dropdown index, so the enum order must
        // match the option order.
        m_LanguageUI.captionText.text = m_LanguageUI.options[val].text;
        m_LanguageUI.value = val;
        
        // The language can be changed only while the active scene is named Title. Elsewhere the
        // dropdown is locked and its caption is drawn grey.
        if (SceneManager.GetActiveScene().name == "Title")
        {
            m_LanguageUI.interactable = true;
            m_LanguageUI.captionText.color = Color.white;
        }
        else
        {
            m_LanguageUI.interactable = false;
            m_LanguageUI.captionText.color = Color.gray;
        }
    }

    /// <summary>
    /// ボタン(OK)を押したら呼ばれる関数
    /// </summary>
    public void OnClick_OK()
    {
        // キー配置スキャン中ならキャンセルする
        if(cInput.scanning)
        {
            // Stops a running cInput key scan before the key bindings are read into the config and
            // saved.
            cInput.scanning = false;
        }

        // ConfigManager更新
        ConfigManager.UpdateKeyBindDataList();
        ConfigManager.SaveConfigData();

        // SE
        AudioManager.PlaySE("SE0000");

        // 閉じる
        UI_Config uiConfig = GetComponentInParent<UI_Config>();
        uiConfig.Close();
    }

    /// <summary>
    /// ボタン(キャンセル)を押したら呼ばれる関数
    /// </summary>
    public void OnClick_Cancel()
    {
        // ConfigManager読み直し
        ConfigManager.LoadConfigData();
        // The sliders apply volume changes live, so after the saved config is reloaded the volumes
        // are reapplied from it and the audio returns to the saved levels.
        AudioManager.ChangeVolumeFromConfig();

        // SE
        AudioManager.PlaySE("SE0000");

        // 閉じる
        UI_Config uiConfig = GetComponentInParent<UI_Config>();
        uiConfig.Close();
    }

    /// <summary>
    /// ボタン(デフォルト)を押したら呼ばれる関数
    /// </summary>
    public void OnClick_Default()
    {
        // キー配置スキャン中ならキャンセルする
        if (cInput.scanning)
        {
            // As in OnClick_OK, a running key scan is stopped before the defaults are applied.
            cInput.scanning = false;
        }

        // ConfigManager初期化
        ConfigManager.Init();

        // キーバインドを再設定し、コンフィグを作る
        GameManager.ReloadKeyBind();

        // SE
        AudioManager.PlaySE("SE0000");
        // Update redraws the widgets from the defaults on the next frame. Restarting the countdown
        // here also stops any volume slider from playing a test sound for the next 0.25 s.
        m_SoundTestDelay = SOUND_TEST_DELAY;
    }

    /// <summary>
    /// フルスクリーンのトグルを押したら呼ばれる関数
    /// </summary>
    public void OnClick_ScreenToggle(int idx)
    {
        switch (idx)
        {
            // Index 0 is full screen and 1 is windowed; any other index leaves the setting
            // unchanged. Update_Screen reads the value back on a later frame.
            case 0: ConfigManager.IsFullScreen = true; break;
            case 1: ConfigManager.IsFullScreen = false; break;
        }
    }

    /// <summary>
    /// BGM音量が変更された場合の処理
    /// </summary>
    public void OnValueChanged_BGMVol()
    {
        ConfigManager.BGMVolume = m_BGMVolSlider.value;

        // BGM音量を変更
        AudioManager.ChangeVolumeFromConfig();
    }

    /// <summary>
    /// SE音量が変更された場合の処理
    /// </summary>
    public void OnValueChanged_SEVol()
    {
        ConfigManager.SEVolume = m_SEVolSlider.value;

        // SE音量を変更
        AudioManager.ChangeVolumeFromConfig();

        //　テスト再生がだるいのでSEを鳴らす実験
        if (m_SoundTestDelay <= 0)
        {
            // Plays a sample at most once every 0.25 s while the slider is dragged. The first
            // change after the countdown reaches 0 plays the sound and restarts the countdown;
            // later changes only set the volume.
            m_SoundTestDelay = SOUND_TEST_DELAY;
            AudioManager.PlaySE("SE0000");
        }
    }

    /// <summary>
    /// GAMEVO音量が変更された場合の処理
    /// </summary>
    public void OnValueChanged_GameVoiceVol()
    {
        ConfigManager.GameVoiceVolume = m_GameVoiceVolSlider.value;

        // GAMEVO音量を変更
        AudioManager.ChangeVolumeFromConfig();

        if (m_SoundTestDelay <= 0)
        {
            m_SoundTestDelay = SOUND_TEST_DELAY;

            // ボイスをランダムに一つ流す
            string vo = string.Empty;

            // Random.Range with int arguments excludes the upper bound, so it yields 0, 1 or 2 and
            // every case assigns a voice.
            switch (UnityEngine.Random.Range(0, 3))
            {
                case 0: vo = "cmnv_riru_0300"; break;
                case 1: vo = "cmnv_riru_0301"; break;
                case 2: vo = "cmnv_riru_0302"; break;
            }

            AudioManager.PlayGameVoice(vo);
        }
    }

    /// <summary>
    /// ADVVO音量が変更された場合の処理
    /// </summary>
    public void OnValueChanged_AdvVoiceVol()
    {
        ConfigManager.AdvVoiceVolume = m_AdvVoiceVolSlider.value;

        // ADVVO音量を変更
        AudioManager.ChangeVolumeFromConfig();

        if (m_SoundTestDelay <= 0)
        {
            m_SoundTestDelay = SOUND_TEST_DELAY;

            // ボイスをランダムに一つ流す
            string vo = string.Empty;

            // Uses the same 0 to 2 pick as above, but the voice is played with PlayAdvVoice.
            switch (UnityEngine.Random.Range(0, 3))
            {
                case 0: vo = "cmnv_riru_0000"; break;
                case 1: vo = "cmnv_riru_0001"; break;
                case 2: vo = "cmnv_riru_0002"; break;
            }

            AudioManager.PlayAdvVoice(vo);
        }
    }

    /// <summary>
    /// メッセージ表示速度変更ボタン
    /// </summary>
    /// <param name="idx">Data.Tableに依存</param>
    public void OnClick_MessageSpeed(int idx)
    {
        switch(idx)
        {
            // Each button writes the lower bound of its Update_MessageSpeed bucket, so the redraw
            // turns the same toggle on. Unknown indexes change nothing.
            case 0: ConfigManager.AdvMsgSpeed = 0.0f; break;
            case 1: ConfigManager.AdvMsgSpeed = 0.33f; break;
            case 2: ConfigManager.AdvMsgSpeed = 0.66f; break;
            case 3: ConfigManager.AdvMsgSpeed = 1.0f; break;
        }
    }

    /// <summary>
    /// オート改頁待機時間変更ボタン
    /// </summary>
    /// <param name="idx">Data.Tableに依存</param>
    public void OnClick_AutoBrPageSpeed(int idx)
    {
        switch (idx)
        {
            // Index 0 writes -1, which Update_AutoBrPageSpeed shows as Off. The other values match
            // the lower bounds of its Slow, Normal and Fast ranges.
            case 0: ConfigManager.AdvAutoBrPageSpeed = -1.0f; break;
            case 1: ConfigManager.AdvAutoBrPageSpeed = 0.0f; break;
            case 2: ConfigManager.AdvAutoBrPageSpeed = 0.5f; break;
            case 3: ConfigManager.AdvAutoBrPageSpeed = 1.0f; break;
        }
    }

    /// <summary>
    /// 改頁にボタン反応した場合はVOを終了し、次のVOを再生するか
    /// </summary>
    /// <param name="idx">Data.Tableに依存</param>
    public void OnClick_PlayVoiceToNext(int idx)
    {
        switch (idx)
        {
            // Index 0 turns voice-to-next on and index 1 turns it off; other indexes are ignored.
            case 0: ConfigManager.IsAdvPlayVoiceToNext = true; break;
            case 1: ConfigManager.IsAdvPlayVoiceToNext = false; break;
        }
    }

    /// <summary>
    /// 言語が変更された場合の処理
    /// </summary>
    public void OnValueChanged_Langugage()
    {
        // The dropdown index is cast straight to the language enum, and then the labels and
        // caption are redrawn.
        ConfigManager.Language = (Common.DEFINE.LANG_SETTING)m_LanguageUI.value;
        Update_LanguageUI();
    }
}
