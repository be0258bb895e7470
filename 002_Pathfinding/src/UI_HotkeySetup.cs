/*
 * Drives the hotkey setup panel. Open places the panel, then sets up a persistent "delete" entry,
 * which it either fills or hides. It then instantiates one entry per eligible skill or consumable
 * item, and finally makes the panel visible and clickable through its CanvasGroup. Close hides the
 * panel, destroys every entry except the delete one, and closes the detail panel. The manager
 * references are only assigned in Update, so Open relies on at least one Update having run first.
 * m_IsRunningOpen makes a second Open return at once while an earlier one is still running.
 */
using Common;
using static Common.DEFINE;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_HotkeySetup : MonoBehaviour
{
    // MonoBehaviour
    GameManager         GameManager;
    SkillManager        SkillManager;
    ItemManager         ItemManager;
    CharacterManager    CharacterManager;

    // プライベート変数

    bool                m_IsRunningOpen;

    // SerializeField

    [SerializeField] GameObject             m_HoykeyEntryPrefab;
    /// <summary>
    /// Fixed entry that is reused across opens. It carries id -1, which entries treat as an empty
    /// command, and Close never destroys it.
    /// </summary>
    [SerializeField] UI_HotkeySetup_Entry   m_HotkeyEntry_Delete;

    /// <summary>
    /// Every entry created by AddEntry is parented here, so list order follows creation order.
    /// </summary>
    [SerializeField] GameObject             m_ListParent;

    // Updateが呼ばれる前に一度だけ呼ばれる
    void Start()
    {
        // Starts hidden and not blocking raycasts.
        Close();
    }

    // Updateは1フレームに1回呼ばれる
    void Update()
    {
        // The singletons are re-read every frame rather than cached once.
        GameManager         = SingletonMonoBehaviour<GameManager>.Instance;
        SkillManager        = SingletonMonoBehaviour<SkillManager>.Instance;
        ItemManager         = SingletonMonoBehaviour<ItemManager>.Instance;
        CharacterManager    = SingletonMonoBehaviour<CharacterManager>.Instance;
    }

    // ホットキー設定を開く
    public IEnumerator Open(Vector2 pos, CMD_TYPE cmdType, CMD_INDEX cmdIndex)
    {
        if (m_IsRunningOpen)    yield break;

        // open実行中のフラグを設定
        m_IsRunningOpen = true;

        // 座標を設定

        RectTransform rt = GetComponent<RectTransform>() as RectTransform;
        rt.localPosition = pos;

        // エントリー追加

        if (cmdIndex != CMD_INDEX.CLICK_R)
        {
            // Every slot except right click offers the delete entry, with id -1 and type NONE. The
            // right-click slot instead gets a blank skill entry with id 0 below, matching what
            // OnClick puts back into that slot when it is vacated.
            m_HotkeyEntry_Delete.gameObject.SetActive(true);
            // Waits until the delete entry has finished SetData before building the list.
            yield return StartCoroutine(m_HotkeyEntry_Delete.SetData(id: -1, type: CMD_TYPE.NONE, index: cmdIndex));
        }
        else
        {
            m_HotkeyEntry_Delete.gameObject.SetActive(false);
        }
        
        if (cmdType == CMD_TYPE.SKILL)
        {
            // 空白エントリーを追加

            if (cmdIndex == CMD_INDEX.CLICK_R)
            {
                // Id 0 is the right-click slot's blank skill.
                yield return StartCoroutine(AddEntry(id: 0, cmdType, cmdIndex));
            }

            // スキルのエントリー追加

            PLAYER_ROLE playerRole = GameManager.GetPlayerRole();

            // Each skill must pass every filter below in order. These are: a right-click type
            // whitelist, the role check, being learned (level above 0), and being ACTIVE.
            foreach (SkillState state in GameManager.SkillStateList)
            {
                // 右クリックへの設定しか表示しない
                if (cmdIndex == CMD_INDEX.CLICK_R)
                {
                    SKILL_TYPE skillType = SkillManager.GetSkillType(state.skill_id);
                    // For the right-click slot only these five skill types are listed; any other
                    // type is skipped.
                    if (    skillType != SKILL_TYPE.NORMAL_ATTACK &&
                            skillType != SKILL_TYPE.MELEE_DOUBLE_DMG &&
                            skillType != SKILL_TYPE.CASTER_SHOT_NORMAL &&
                            skillType != SKILL_TYPE.CASTER_SHOT_MONEY &&
                            skillType != SKILL_TYPE.MELEE_SHOT_NORMAL
                        )
                    {
                        continue;
                    }
                }

                // バトルプロパティで解禁されているかどうか判別する
                CharacterState playerState = GameManager.GetPlayerState();
                // A skill is dropped only when its role differs from the player's, is not NONE,
                // and is not unlocked by a battle property. For example, a NONE-role skill always
                // passes.
                bool bProp = SkillManager.IsBattlePropUnlock(state.skill_id, playerState);

                // スキルのClass
                PLAYER_ROLE roleSkill = SkillManager.GetRole(state.skill_id);

                // 現在のプレイヤーのロールと異なる & スキルのClassがNONE以外 なら抜ける
                if (roleSkill != playerRole && roleSkill != PLAYER_ROLE.NONE &&
                    bProp == false)
                {
                    continue;
                }

                // スキルを覚えていなければ、スキンバーにも追加しない
                if (state.skill_lv <= 0)   continue;

                // アクティブスキル以外は飛ばす
                if (SkillManager.GetSkillCategory(state.skill_id) != SKILL_CATEGORY.ACTIVE)    continue;

                // Not awaited. The entry object is instantiated immediately, so order is kept, but
                // its SetData may finish after the panel is shown.
                StartCoroutine(AddEntry(id: state.skill_id, cmdType, cmdIndex));
            }
        }
        else if (cmdType == CMD_TYPE.ITEM)
        {
            // Item IDs already listed, so an ID appearing in several inventory entries yields one
            // hotkey entry.
            List<int> addedIDList = new List<int>();

            foreach (ItemState inventory in GameManager.GetInventoryList(ITEM_CATEGORY.CONSUMABLE))
            {
                // すでに登録済みのアイテムなら飛ばす
                bool alreadyAdd = false;
                foreach (int id in addedIDList)
                {
                    if (inventory.item_id == id)
                    {
                        alreadyAdd = true;
                        break;
                    }
                }

                if (alreadyAdd) continue;

                // アイテムのタイプと登録内容が違ったら飛ばす
                switch (ItemManager.GetItemType(inventory.item_id))
                {
                    // Only HEAL_HP and HEAL_MP pass. The continue in default applies to the
                    // enclosing foreach.
                    case ITEM_TYPE.HEAL_HP:
                        break;
                    case ITEM_TYPE.HEAL_MP:
                        break;
                    default:
                        continue;
                }

                // 一度登録したことがあるアイテムは飛ばす
                addedIDList.Add(inventory.item_id);
                // Not awaited, as with skills.
                StartCoroutine(AddEntry(inventory.item_id, cmdType, cmdIndex));
            }
        }

        // ホットキー設定を表示する
        CanvasGroup cg = GetComponent<CanvasGroup>();
        // Alpha and raycast blocking are switched on together, after all entries are started.
        cg.alpha = 1.0f;

        cg.blocksRaycasts = true;

        // open実行中のフラグを解除
        m_IsRunningOpen = false;
    }

    // ホットキー設定を閉じる
    public void Close()
    {
        // Mirrors the end of Open: the panel becomes invisible and ignores pointer input.
        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.alpha = 0.0f;

        cg.blocksRaycasts = false;

        // エントリー削除 ※deleteは削除しない
        UI_HotkeySetup_Entry[] children = GetComponentsInChildren<UI_HotkeySetup_Entry>();
        foreach (UI_HotkeySetup_Entry entry in children)
        {
            //deleteは削除しない
            if (entry.GetInstanceID() == m_HotkeyEntry_Delete.GetInstanceID())
            {
                continue;
            }
            Destroy(entry.gameObject);
        }
        
        // 情報枠を消す
        UI_HotkeySetup_Detail detail = FindObjectOfType<UI_HotkeySetup_Detail>();
        // Uses the first active detail panel found in the scene.
        detail.Close();
    }

    // エントリーを作成してリストに追加する
    IEnumerator AddEntry(int id, CMD_TYPE cmdType, CMD_INDEX cmdIndex)
    {
        // Stays null for any type other than SKILL or ITEM, so nothing is created.
        GameObject entry = null;

        // スキルのエントリー画像の作成
        if (cmdType == CMD_TYPE.SKILL)
        {
            entry = Instantiate(m_HoykeyEntryPrefab, parent: m_ListParent.transform) as GameObject;
            entry.name = "HotkeyEntry_Skill_" + id;
        }else if (cmdType == CMD_TYPE.ITEM)
        {
            entry = Instantiate(m_HoykeyEntryPrefab, parent: m_ListParent.transform) as GameObject;
            entry.name = "HotkeyEntry_Item_" + id;
        }

        if (entry != null)
        {
            // Waits for the entry to load its icon and data.
            yield return StartCoroutine(entry.GetComponent<UI_HotkeySetup_Entry>().SetData(id, cmdType, cmdIndex));
        }
    }
}
