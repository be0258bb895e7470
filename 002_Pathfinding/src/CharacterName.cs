/*
 * Shows a name plate above a map character only while UIManager marks that character as the one
 * whose name is being viewed. Characters of the ADV subtype return before any of this, so they
 * stay hidden from Start on. SetName chooses the text and sizes and places the background. It uses
 * the saved portal map's name when any menu entry is a map portal, and the character's name
 * otherwise. SetName runs once the image has loaded, and again whenever the NPC menu list changes
 * length. Display and Hidden change alpha only and track the current state, so repeated calls do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
using static Common.DEFINE;

public class CharacterName : MonoBehaviour
{
    private GameManager GameManager = null;
    private ParamManager ParamManager = null;
    private UIManager UIManager = null;
    private CharacterManager CharacterManager = null;
    private MapManager MapManager = null;

    //--------------------------------
    [SerializeField]
    private MapCharacter MapCharacter = null;   //本体（親）
    [SerializeField]
    private Image BG = null;    //背景
    [SerializeField]
    private Text CharNameTxt = null;  //キャラクター名

    //--------------------------------
    private bool m_IsEndSet = false;
    private bool m_IsDisplay = false;
    /// <summary>
    /// This is the menu count last seen. It starts at 0, so a non-empty list calls SetName on the
    /// first frame this check runs, even before IsEndLoad is true.
    /// </summary>
    private int m_NPCMenuListCount = 0;

    //--------------------------------
    private void Start()
    {
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
        MapManager = SingletonMonoBehaviour<MapManager>.Instance;

        //初期化の際に非表示
        Hidden(true);
    }

    //--------------------------------
    private void Update()
    {
        //ADV専用キャラは表示しない
        if (MapCharacter.CharSubType == MAPCHAR_SUBTYPE.ADV)
        {
            return;
        }

        //画像読み込みが終了したら各種名称の初期設定
        if (MapCharacter.IsEndLoad && !m_IsEndSet)
        {
            // The flag is set before SetName runs, so this branch runs once even if SetName
            // changes nothing.
            m_IsEndSet = true;
            SetName();
        }

        //NPCメニューに変動があった場合に表示更新
        if (m_NPCMenuListCount != MapCharacter.NPCMenuList.Count)
        {
            m_NPCMenuListCount = MapCharacter.NPCMenuList.Count;
            SetName();
        }

        //NPCの名前表示
        if (m_IsEndSet && UIManager.ViewNameInstanceID == MapCharacter.GetInstanceID())
        {
            // The plate shows only when setup is done and this character's instance ID matches
            // UIManager.ViewNameInstanceID; it is hidden on every other frame.
            Display();
        }
        else
        {
            Hidden();
        }
    }

    //--------------------------------
    //表記の調整
    private void SetName()
    {
        //NPC_ID
        CharacterState localState = MapCharacter.LocalState;
        int char_id = localState.id;
        Data_Character.Param param = ParamManager.GetCharacterParam(char_id);

        //ポータルの場合
        bool isPortal = false;
        // One MAP_PORTAL entry anywhere in the list is enough to show a map name instead of the
        // character name.
        foreach (NPC_Menu menu in MapCharacter.NPCMenuList)
        {
            if (menu.type == NPC_MENU_TYPE.MAP_PORTAL)
            {
                isPortal = true;
                break;
            }
        }

        if (isPortal)
        {
            // The portal shows the map stored in GameManager.SavedPortalMapID, not a map tied to
            // this NPC.
            string portalName = MapManager.GetMapName(GameManager.SavedPortalMapID);

            //マップ名
            CharNameTxt.text = portalName;
        }
        else
        {
            //キャラ名
            CharNameTxt.text = CharacterManager.GetCharName(MapCharacter.LocalState);
        }

        //背景のサイズ調整
        Vector2 bg_size = Vector2.zero;
        // Width is the character count times the font size plus 6; for example, 5 characters at
        // size 12 give 66. Height is fixed at 18.
        bg_size.x = (float)(CharNameTxt.text.Length)*(float)(CharNameTxt.fontSize) + 6;
        bg_size.y = 18f;

        BG.rectTransform.sizeDelta = bg_size;

        //表示位置を調整する
        Vector3 localPos = Vector3.zero;
        // Placed at 1.2 times the shadow Y position, the same height the HP gauge uses.
        localPos.y = param.shadowPos_y * 1.2f;

        transform.localPosition = localPos;
    }

    //--------------------------------
    //非表示
    public void Hidden(bool isUnconditional = false)
    {
        //すでに非表示ならスルー
        if (!m_IsDisplay && !isUnconditional)
        {
            // Calls while already hidden do nothing unless isUnconditional is true.
            return;
        }

        BG.color = new Color(BG.color.r, BG.color.g, BG.color.b, 0f);
        CharNameTxt.color = new Color(CharNameTxt.color.r, CharNameTxt.color.g, CharNameTxt.color.b, 0f);
        m_IsDisplay = false;
    }

    //--------------------------------
    //表示
    public void Display()
    {
        //すでに表示ならスルー
        if (m_IsDisplay)
        {
            return;
        }

        // The background becomes half transparent and the text fully opaque.
        BG.color = new Color(BG.color.r, BG.color.g, BG.color.b, 0.5f);
        CharNameTxt.color = new Color(CharNameTxt.color.r, CharNameTxt.color.g, CharNameTxt.color.b, 1.0f);
        m_IsDisplay = true;
    }
}
