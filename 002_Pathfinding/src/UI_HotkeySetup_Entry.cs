/*
 * One clickable entry in the hotkey list. SetData fills in its id, type, target slot, icon and,
 * for items, the inventory count. OnClick writes the entry's command into the player's command
 * list at slot m_Index. Before that, any slot already holding the same command is vacated, keeping
 * its recast time. Hover events open or close the shared detail panel. Id -1 marks the empty
 * command.
 */
using Common;
using static Common.DEFINE;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_HotkeySetup_Entry : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    //MonoBehaviour
    GameManager     GameManager;
    UIManager       UIManager;
    SkillManager    SkillManager;
    ItemManager     ItemManager;

    // SerializeField
    [SerializeField] int                m_id;
    [SerializeField] CMD_TYPE           m_Type;
    /// <summary>
    /// Slot in the player's command list that OnClick overwrites, used as an int index.
    /// </summary>
    [SerializeField] CMD_INDEX          m_Index;
    [SerializeField] Image              m_Icon;

    [SerializeField] Text               m_ValueText;

    // Updateが呼ばれる前に一度だけ呼ばれる
    void Start()
    {
        // Entries created at runtime get SetData started right after Instantiate, which can run
        // before Start assigns these managers, hence the wait in SetData.
        GameManager     = SingletonMonoBehaviour<GameManager>.Instance;
        UIManager       = SingletonMonoBehaviour<UIManager>.Instance;
        SkillManager    = SingletonMonoBehaviour<SkillManager>.Instance;
        ItemManager     = SingletonMonoBehaviour<ItemManager>.Instance;
    }

    // Updateは1フレームに1回呼ばれる
    void Update()
    {
    }

    // 生成時のデータ登録
    public IEnumerator SetData(int id, CMD_TYPE type, CMD_INDEX index)
    {
        // Hidden while waiting, so the prefab's default sprite does not flash.
        m_Icon.enabled = false;

        // SKillManagerの登録が遅れるとクラッシュするため、それを防ぐ
        while (SkillManager == null)    yield return null;

        m_id = id;
        m_Type = type;
        m_Index = index;

        if (m_ValueText != null)    m_ValueText.enabled = false;

        // With id -1 the sprite is left as set on the prefab or scene object.
        if (m_id != -1)
        {
            if (m_Type == CMD_TYPE.SKILL)
            {
                m_Icon.sprite = SkillManager.GetIconSprite(m_id);

            }else if(m_Type == CMD_TYPE.ITEM)
            {
                m_Icon.sprite = ItemManager.GetIconSprite(m_id);

                if (m_ValueText != null)
                {
                    m_ValueText.enabled = true;
                    // Shows how many of this item the inventory holds.
                    m_ValueText.text = GameManager.GetItemIDToInventoryCount(m_id).ToString();
                }
            }
        }

        m_Icon.enabled = true;
    }

    // クリックしたら、このコマンドをホットキーに登録する
    public void OnClick()
    {
        // A struct filled field by field. Writing a modified copy back into CmdList is what
        // changes the list.
        Command sendCmd;
        sendCmd.id = m_id;
        sendCmd.Type = m_Type;
        sendCmd.CurrentRecastTime = 0;

        List<Command> CmdList = GameManager.GetPlayerState_CmdList();

        // 空白のコマンドじゃないなら、重複登録をさせない
        if (m_id != -1)
        {
            // Every slot is scanned, so any slot already holding the same id and type is vacated.
            for (int i = 0; i < CmdList.Count; i++)
            {
                // idが被ってる
                if (sendCmd.id == CmdList[i].id)
                {
                    // タイプが被ってる
                    if (sendCmd.Type == CmdList[i].Type)
                    {
                        // spaceスキルが使用中なら変更しない
                        if (CmdList[i].Type == CMD_TYPE.SKILL &&
                            CmdList[i].CurrentRecastTime > 0)
                        {
                            // If that slot holds the same skill still on recast, the whole click
                            // is ignored and nothing changes.
                            return;
                        }

                        // The moved command keeps its remaining recast time.
                        sendCmd.CurrentRecastTime = CmdList[i].CurrentRecastTime;

                        // spaceとリストの入れ替えを行う
                        Command cmd;
                        // A vacated slot becomes empty (id -1, NONE), except the right-click slot,
                        // which becomes the blank skill id 0. For example, moving skill 5 out of
                        // CLICK_R leaves skill 0 there.
                        if (i != (int)CMD_INDEX.CLICK_R)
                        {
                            cmd.id = -1;
                            cmd.Type = CMD_TYPE.NONE;
                            cmd.CurrentRecastTime = 0;
                        }
                        else
                        {
                            cmd.id = 0;
                            cmd.Type = CMD_TYPE.SKILL;
                            cmd.CurrentRecastTime = 0;
                        }

                        CmdList[i] = cmd;
                    }
                }
            }
        }

        // Applied after the scan. If the duplicate was in this same slot, this overwrites the
        // cleared value.
        CmdList[(int)m_Index] = sendCmd;

        // The list is handed back to GameManager to store the change.
        GameManager.SetPlayerState_CmdList(CmdList);

        //画面を切り替える
        UIManager.ChangeUIMode(UI_MODE.NONE);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Looked up on each hover.
        UI_HotkeySetup_Detail detail = FindObjectOfType<UI_HotkeySetup_Detail>();

        if (m_id != -1)
        {
            detail.Open(m_id, m_Type);
        }
        else
        {
            // The delete entry closes the detail panel instead of opening it.
            detail.Close();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        UI_HotkeySetup_Detail detail = FindObjectOfType<UI_HotkeySetup_Detail>();
        detail.Close();
    }
}
