/*
 * Handles one row of the key-binding settings, tied to the cInput action named by m_EntryName.
 * Every frame Update compares cInput's current key text for that action with the cached
 * m_SettingKey. When they differ it redraws the key label, so a rebind started by OnClick appears
 * once cInput reports the new key. Update also compares ConfigManager.Language with the cached
 * m_Lang and reloads the row's description when they differ.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeyBindEntry : MonoBehaviour
{
    private ConfigManager ConfigManager;
    private UIManager UIManager;
    private AudioManager AudioManager;

    private bool m_IsScanning;

    // HotKey00 等々の文字を設定
    [SerializeField]
    private string m_EntryName;
    // 現在設定されているキー
    private string m_SettingKey = "!ERROR";

    // 左側の説明文
    [SerializeField]
    private Text m_EntryNameTxt;
    // 現在のキー設定が書いてある場所
    [SerializeField]
    private Text m_SettingKeyTxt;

    // 以前のUpdateで使っていたLanguage
    private Common.DEFINE.LANG_SETTING m_Lang;

    // Start is called before the first frame update
    void Start()
    {
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        ConfigManager = SingletonMonoBehaviour<ConfigManager>.Instance;
        AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;

        // 空欄にしておく
        m_SettingKeyTxt.text = string.Empty;

        // Langを取得しておこう
        ConfigManager config = SingletonMonoBehaviour<ConfigManager>.Instance;
        // Caching the language here lets Update detect a change by comparing it each frame.
        m_Lang = config.Language;

        // 説明文を読み込む
        UpdateEntryName();
    }

    // Update is called once per frame
    void Update()
    {
        // ボタンが変わっていたら...
        if (m_SettingKey != cInput.GetText(m_EntryName))
        {
            // Binding Escape is treated as clearing the action: cInput gets a null key and the
            // cache is set to null, so Update_Text then shows "None".
            m_SettingKey = cInput.GetText(m_EntryName);
            // ESCが押されたら空欄にする
            switch (m_SettingKey)
            {
                case "Escape":
                    cInput.ChangeKey(m_EntryName, null);
                    m_SettingKey = null;
                    break;
            }
            // もし押されてたら表示更新。
            Update_Text();
        }
        // Langが変わってたら...
        ConfigManager config = SingletonMonoBehaviour<ConfigManager>.Instance;
        // The description is reloaded only when the language actually changes, not every frame.
        if (m_Lang != config.Language)
        {
            m_Lang = config.Language;
            // 説明文を読み込む
            UpdateEntryName();
        }
    }

    private void UpdateEntryName()
    {
        string EntryName = string.Empty;
        // Maps the 16 action names, in order, to text ids 3051 to 3066, all in the cached
        // language; an unmatched name leaves the label empty.
        switch (m_EntryName)
        {
            case "HotKey00":
                EntryName = UIManager.GetUIText(3051, m_Lang);
                break;
            case "HotKey01":
                EntryName = UIManager.GetUIText(3052, m_Lang);
                break;
            case "HotKey02":
                EntryName = UIManager.GetUIText(3053, m_Lang);
                break;
            case "HotKey03":
                EntryName = UIManager.GetUIText(3054, m_Lang);
                break;
            case "HotKey04":
                EntryName = UIManager.GetUIText(3055, m_Lang);
                break;
            case "HotKey05":
                EntryName = UIManager.GetUIText(3056, m_Lang);
                break;
            case "HotKey06":
                EntryName = UIManager.GetUIText(3057, m_Lang);
                break;
            case "HotKey07":
                EntryName = UIManager.GetUIText(3058, m_Lang);
                break;
            case "ChangeMode_Dash":
                EntryName = UIManager.GetUIText(3059, m_Lang);
                break;
            case "ReturnTown":
                EntryName = UIManager.GetUIText(3060, m_Lang);
                break;
            case "OpenInventory":
                EntryName = UIManager.GetUIText(3061, m_Lang);
                break;
            case "OpenSkillTree":
                EntryName = UIManager.GetUIText(3062, m_Lang);
                break;
            case "OpenMapView":
                EntryName = UIManager.GetUIText(3063, m_Lang);
                break;
            case "OpenAchieveMenu":
                EntryName = UIManager.GetUIText(3064, m_Lang);
                break;
            case "OpenPauseMenu":
                EntryName = UIManager.GetUIText(3065, m_Lang);
                break;
            case "ChangeQuestLog":
                EntryName = UIManager.GetUIText(3066, m_Lang);
                break;
        }
        m_EntryNameTxt.text = EntryName;
    }

    private void Update_Text()
    {
        // Textの更新をおこなう。

        // 入力されている値を得る。
        string TextBoothString = cInput.GetText(m_EntryName);
        // 何も入っていないなら「none」とする
        if (TextBoothString == null)
        {
            // A cleared binding is shown as "None" and still goes through the same conversion as a
            // real key name.
            TextBoothString = "None";
        }
        // 得たテキストを評分け
        UIManager.ConvertInputTextToUIText(ref TextBoothString, false);

        // テキストに入力する。
        m_SettingKeyTxt.text = TextBoothString;
    }

    // ボタンを押したら動く
    public void OnClick()
    {
        //SEを鳴らす
        AudioManager.PlaySE("SE0000");

        // Hands the rebind to cInput; this row's label is updated later by Update once cInput
        // returns a different key text.
        cInput.ChangeKey(m_EntryName, 1, false, false);
    }
}
