/*
 * Drives one HUD hotkey slot: its icon, its MP cost or item count, its bound key label and a
 * recast gauge. Start maps m_Index to a config key name and draws everything once; Update then
 * polls the player's command list, inventory, MP, key settings and map character each frame,
 * redrawing only the parts whose cached inputs changed. An item slot whose count drops to zero or
 * below is cleared in the player's command list. Clicking the slot when no recast is running
 * stores the slot's type, index and a screen position in UIManager and switches to the hotkey
 * setup mode.
 */
using Common;
using static Common.DEFINE;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_Hotkey : MonoBehaviour
{
    private GameManager GameManager;
    private SkillManager SkillManager;
    private UIManager UIManager;
    private MapManager MapManager;
    private ItemManager ItemManager;
    private ConfigManager ConfigManager;
    private CharacterManager CharacterManager;

    [SerializeField] private Camera m_UICamera;
    [SerializeField] private Canvas m_UICanvas;
    /// <summary>
    /// -1 means an empty slot; Update resyncs this from the player's command list, so the
    /// serialized value matters only until the first Update.
    /// </summary>
    [SerializeField] private int m_CommandID = -1;               // コマンドデータ
    [SerializeField] private CMD_TYPE m_Type;                       // ホットキー種類
    [SerializeField] private CMD_INDEX m_Index;                    // スロットINDEX
    [SerializeField] private Image m_Icon;                         // アイコン
    [SerializeField] private Image m_RectRecast;                   // リキャストを描画するゲージ
    [SerializeField] private Text m_ValueText;                     // Mなり個数なり
    /// <summary>
    /// MP cost for a skill slot or held count for an item slot; Update compares it with the live
    /// value to decide when to redraw the text.
    /// </summary>
    [SerializeField] private int m_Value;                    // Mなり個数

    private int m_PlayerMP;                                  // プレイヤーの魔力
    private bool m_IsEnableCmd;                              // コマンド実行の可不可（無理なやつはこっそり無視できるようにする）

    /// <summary>
    /// Stays "NONE" if Start has no case for m_Index, and Update then never re-reads the key.
    /// </summary>
    private string m_KeyName = "NONE";                     // 設定から持ってくるためのSettingManager.csの変数名
    private string m_KeyCode;                              // キーコード
    [SerializeField] private Text m_SettingKeyTxt;                  // 設定キーのテキスト

    private readonly Color32 COLOR_ENABLE = new Color32(255, 255, 255, 255);
    private readonly Color32 COLOR_DISABLE = new Color32(128, 128, 128, 255);
    private readonly Color32 COLOR_NOT_ENOUGH_MP = new Color32(255, 128, 128, 255);

    private bool m_IsCountdownRecast;                      // 減少中か
    /// <summary>
    /// The recast left when the countdown was first seen, used as the gauge's full length.
    /// </summary>
    private float m_MaxRecastTime;                          // リキャストの最大時間

    void Start()
    {
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        SkillManager = SingletonMonoBehaviour<SkillManager>.Instance;
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        MapManager = SingletonMonoBehaviour<MapManager>.Instance;
        ItemManager = SingletonMonoBehaviour<ItemManager>.Instance;
        ConfigManager = SingletonMonoBehaviour<ConfigManager>.Instance;
        CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;

        switch (m_Index)
        {
            case CMD_INDEX.CLICK_L:
                m_KeyName = "LeftClick";
                break;
            case CMD_INDEX.CLICK_R:
                m_KeyName = "RightClick";
                break;

            case CMD_INDEX.SLOT_00:
                m_KeyName = "HotKey00";
                break;
            case CMD_INDEX.SLOT_01:
                m_KeyName = "HotKey01";
                break;
            case CMD_INDEX.SLOT_02:
                m_KeyName = "HotKey02";
                break;
            case CMD_INDEX.SLOT_03:
                m_KeyName = "HotKey03";
                break;
            case CMD_INDEX.SLOT_04:
                m_KeyName = "HotKey04";
                break;
            case CMD_INDEX.SLOT_05:
                m_KeyName = "HotKey05";
                break;
            case CMD_INDEX.SLOT_06:
                m_KeyName = "HotKey06";
                break;
            case CMD_INDEX.SLOT_07:
                m_KeyName = "HotKey07";
                break;
            case CMD_INDEX.SLOT_08:
                m_KeyName = "HotKey08";
                break;
        }
        m_KeyCode = ConfigManager.GetSettingKey(m_KeyName);

        Update_Icon();
        Update_ValueText();
        Update_Key();
    }

    void Update()
    {
        // ゲームシーンに居ない場合
        if (GameManager.GetGameStep() == GAME_STEP.GAME_INIT)
            return;

        // キーのアップデート
        if (m_KeyName != "NONE" && m_KeyCode != ConfigManager.GetSettingKey(m_KeyName))
        {
            // Polling the setting each frame picks up a rebound key.
            m_KeyCode = ConfigManager.GetSettingKey(m_KeyName);
            Update_Key();
        }

        switch (m_Type)
        {
            case CMD_TYPE.ITEM:
                int itemCnt = GameManager.GetItemIDToInventoryCount(m_CommandID);
                if (m_Value != itemCnt)
                {
                    m_Value = itemCnt;
                    if (m_Value <= 0)
                    {
                        // The slot's command is reset to id -1, type NONE and no recast and
                        // written back, so the command-id check further down sees an empty slot in
                        // the same frame.
                        Command newCommandState = GameManager.GetPlayerState_Cmd(m_Index);
                        newCommandState.id = -1;
                        newCommandState.Type = CMD_TYPE.NONE;
                        newCommandState.CurrentRecastTime = 0;
                        GameManager.SetPlayerState_CmdList(newCommandState, (int)m_Index);
                    }
                    Update_ValueText();
                }
                break;

            case CMD_TYPE.SKILL:

                CharacterState playerState = GameManager.GetPlayerState();
                int nowPlayerMP = playerState.nowMP;
                // スキルの場合
                int needMP = SkillManager.GetMPCost(m_CommandID, playerState);
                // Both cost and current MP are watched because the text colour depends on whether
                // MP covers the cost; for example, cost 20 with 15 MP shows the red tint.
                if (m_Value != needMP || m_PlayerMP != nowPlayerMP)
                {
                    m_Value = needMP;
                    m_PlayerMP = nowPlayerMP;
                    Update_ValueText();
                }

                break;
        }

        MapCharacter player = CharacterManager.GetPlayerMapCharacter();

        // コマンドの内容が変更された場合
        if (m_CommandID != GetCommandID() || m_IsEnableCmd != player.IsEnableSetCommand((int)m_Index))
        {
            // Either a new command id or a change in whether the player's map character can set
            // this slot's command redraws the icon.
            m_CommandID = GetCommandID();
            m_IsEnableCmd = player.IsEnableSetCommand((int)m_Index);

            // スロットの画像を更新
            Update_Icon();
        }

        // カウントダウン中じゃない場合
        if (m_IsCountdownRecast == false)
        {
            // スキルステータスを取ってくる
            Command cmd = GameManager.GetPlayerState_Cmd(m_Index);
            if (cmd.CurrentRecastTime > 0)
            {
                // A recast first seen part way through still starts the gauge full, since its
                // current value becomes the maximum.
                m_IsCountdownRecast = true;
                m_MaxRecastTime = cmd.CurrentRecastTime;
            }
        }

        if (m_IsCountdownRecast)
            Update_RectRecast();
    }

    /// <summary>
    /// An empty slot becomes fully transparent; otherwise the icon is white when the command can be
    /// set and grey when not. The sprite comes from SkillManager or ItemManager by m_Type, and
    /// other types leave it unchanged.
    /// </summary>
    private void Update_Icon()
    {
        if (m_CommandID != -1)
        {
            if (m_IsEnableCmd == true)
            {
                m_Icon.color = COLOR_ENABLE; // 明るさ
            }
            else
            {
                m_Icon.color = COLOR_DISABLE; // 暗くする
            }
        }
        else
        {
            m_Icon.color = new Color32(255, 255, 255, 0); // 見えなくする
        }

        switch (m_Type)
        {
            case CMD_TYPE.SKILL:
                int skillID = m_CommandID;
                m_Icon.sprite = SkillManager.GetIconSprite(skillID);
                break;
            case CMD_TYPE.ITEM:
                int itemID = m_CommandID;
                m_Icon.sprite = ItemManager.GetIconSprite(itemID);
                break;
        }
    }

    // 値のテキストを更新する
    private void Update_ValueText()
    {
        // The text is cleared first, so a skill with no cost or an item with no count shows
        // nothing; the colour changes only for skills.
        if (m_ValueText != null)
        {
            m_ValueText.text = string.Empty;

            switch (m_Type)
            {
                case CMD_TYPE.SKILL:
                    // 魔力消費を表示する
                    if (m_Value > 0)
                    {
                        m_ValueText.text = m_Value.ToString();

                        CharacterState playerState = GameManager.GetPlayerState();
                        int nowPlayerMP = playerState.nowMP;
                        // 足りている場合
                        if (nowPlayerMP >= m_Value)
                        {
                            m_ValueText.color = COLOR_ENABLE;
                        }
                        else // 足りない場合
                        {
                            m_ValueText.color = COLOR_NOT_ENOUGH_MP;
                        }
                    }
                    break;

                case CMD_TYPE.ITEM:
                    // 取得した内容を反映させる
                    if (m_CommandID != -1)
                    {
                        // アイテム所持数を表示する
                        int itemCnt = GameManager.GetItemIDToInventoryCount(m_CommandID);
                        if (itemCnt > 0)
                        {
                            m_ValueText.text = itemCnt.ToString();
                        }
                    }
                    break;
            }
        }
    }

    // リキャストの描画を更新する
    private void Update_RectRecast()
    {
        Command cmd = GameManager.GetPlayerState_Cmd(m_Index);
        // Fill is recast left over starting recast; for example, 1.5 left of 6 gives 0.25. Once it
        // reaches 0 or below, the countdown stops and the next Update can start a new one.
        float fillAmount = cmd.CurrentRecastTime / m_MaxRecastTime;

        m_RectRecast.fillAmount = fillAmount;

        if (cmd.CurrentRecastTime <= 0)
        {
            m_IsCountdownRecast = false;
        }
    }

    // 入力に割り当てたキーを更新する
    private void Update_Key()
    {
        if (m_SettingKeyTxt == null)
        {
            return;
        }

        // キーコードの文言を更新する
        string displayText = m_KeyCode;
        // A copy is passed by ref, so m_KeyCode keeps the raw value that Update compares against
        // the config.
        UIManager.ConvertInputTextToUIText(ref displayText, true);
        m_SettingKeyTxt.text = displayText;
    }

    private int GetCommandID()
    {
        return GameManager.GetPlayerState_Cmd(m_Index).id;
    }

    public void OnClickHotkey()
    {
        Command cmd = GameManager.GetPlayerState_Cmd(m_Index);
        // リキャストが中の場合
        if (cmd.CurrentRecastTime > 0)
            return;

        // マウスポジションをそのまま渡したい
        Vector2 correctedPosition = MapManager.GetGameMapCameraObj().GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
        Vector2 screenPosition = Vector2.zero;
        screenPosition.x = UIManager.WorldToScreenCameraPos(m_UICamera, m_UICanvas, correctedPosition).x;
        screenPosition.y = -268.0f; // 固定
        UIManager.HotkeySetupPos = screenPosition;
        UIManager.HotkeySetupType = m_Type;
        UIManager.HotkeySetupIdx = m_Index;

        UIManager.ChangeUIMode(UI_MODE.HOTKEY_SETUP);
    }
}
