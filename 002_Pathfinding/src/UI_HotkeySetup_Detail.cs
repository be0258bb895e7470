/*
 * Shows the icon, name line and description of the skill or item under the pointer. Open stores
 * the id and type, draws once through Update_Draw and makes the panel visible; Close hides it.
 * Both leave blocksRaycasts false, so the panel itself never receives pointer events. Because
 * nothing redraws later, the shown text is a snapshot taken at Open.
 */
using Common;
using static Common.DEFINE;
using UnityEngine;
using UnityEngine.UI;

public class UI_HotkeySetup_Detail : MonoBehaviour
{
    // MonoBehaviour
    SkillManager        SkillManager;
    ItemManager         ItemManager;
    GameManager         GameManager;
    UIManager           UIManager;
    CharacterManager    CharacterManager;

    // プライベート変数
    int         m_id;
    CMD_TYPE    m_Type;

    // SerializeField

    [SerializeField] Image          m_Icon;
    [SerializeField] Text           m_NameAndCost;
    [SerializeField] Text           m_Description;

    // Updateが呼ばれる前に一度だけ呼ばれる
    void Start()
    {
        // Cached once here, unlike UI_HotkeySetup, which re-reads its managers every frame.
        SkillManager    = SingletonMonoBehaviour<SkillManager>.Instance;
        ItemManager     = SingletonMonoBehaviour<ItemManager>.Instance;
        GameManager     = SingletonMonoBehaviour<GameManager>.Instance;
        UIManager       = SingletonMonoBehaviour<UIManager>.Instance;
        CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;

        // Starts hidden.
        Close();
    }

    // Updateは1フレームに1回呼ばれる
    void Update()
    {
    }

    /// <summary>
    /// Called only from Open; an id that matches neither SKILL nor ITEM leaves the previous content
    /// in place.
    /// </summary>
    void Update_Draw()
    {
        GameObject player = CharacterManager.GetPlayerObject();

        switch (m_Type)
        {
            case CMD_TYPE.SKILL:
                {
                    m_Icon.sprite = SkillManager.GetIconSprite(m_id);

                    // The name line is built as the display name, three spaces, UI text 1030, one
                    // space, then the MP cost for the player object.
                    m_NameAndCost.text = string.Empty;
                    m_NameAndCost.text += SkillManager.GetSkillDispName(m_id, LANG_SETTING.NONE);

                    m_NameAndCost.text += "   ";
                    m_NameAndCost.text += UIManager.GetUIText(1030, LANG_SETTING.NONE);
                    m_NameAndCost.text += " ";
                    m_NameAndCost.text += SkillManager.GetMPCost(m_id, player, -1);


                    // The description uses the player's current level of this skill.
                    int skill_lv = SkillManager.GetSkillLv(m_id, GameManager.GetPlayerState());
                    m_Description.text = SkillManager.CreateDescriptionText(m_id, skill_lv, player, LANG_SETTING.NONE);
                }
                break;
            case CMD_TYPE.ITEM:
                {
                    m_Icon.sprite = ItemManager.GetIconSprite(m_id);
                    m_NameAndCost.text = string.Empty;
                    m_NameAndCost.text += ItemManager.GetItemName(m_id, lang: LANG_SETTING.NONE);
                    // The item description is derived from the inventory entry found for this id.
                    ItemState state = GameManager.GetItemIDToInventoryItem(m_id);
                    m_Description.text = ItemManager.GetTypeDescription(state, LANG_SETTING.NONE);
                }
                break;
        }
    }

    // Detailを開く
    public void Open(int id, CMD_TYPE type)
    {
        // Id -1 belongs to the delete entry, which has nothing to describe, so the call is ignored
        // and the panel stays as it was.
        if (id == -1)   return;

        m_id = id;
        m_Type = type;

        Update_Draw();

        CanvasGroup cg = GetComponent<CanvasGroup>();
        // Shown without enabling raycasts; see the overview.
        cg.alpha = 1;

        //このUIが押されたかどうか
        cg.blocksRaycasts = false;
    }

    // Detailを閉じる
    public void Close()
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.alpha = 0;

        //このUIが押されたかどうか
        cg.blocksRaycasts = false;
    }
}
