/*
 * Builds and places a pop-up action menu for an NPC the player accesses. Setup is a coroutine with
 * several steps. It filters the NPC's menu entries by scenario flags and other conditions, clones
 * one button per remaining entry from a template under the button parent, and sets each button's
 * label and colour. It then moves the menu above the NPC and keeps it inside the camera bounds.
 * Open only makes the built menu visible and clickable through the CanvasGroup. A button click
 * reaches OnClickMenu, which runs the chosen entry through UIManager and then calls Close. Close
 * hides the menu, drops the list, destroys the generated buttons and releases the Setup lock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Common;
using static Common.DEFINE;

public class CharacterAccessMenu : MonoBehaviour
{
    private AdvDirectManager AdvDirectManager = null;
    private CharacterManager CharacterManager = null;
    private GameManager GameManager = null;
    private UIManager UIManager = null;
    private MapManager MapManager = null;
    private ItemManager ItemManager = null;
    private ParamManager ParamManager = null;

    //------------------------------------
    private bool m_IsOpen = false;  //メニュー開閉状態
    public bool IsOpen { get { return m_IsOpen; } }
    /// <summary>
    /// Set once Setup passes its first check and cleared only in Close, so a second Setup before
    /// Close returns without building anything.
    /// </summary>
    private bool m_IsSetupLocking = false;  //セットアップ二重起動防止

    //------------------------------------
    [SerializeField]
    private CanvasGroup m_CanvasGroup = null;

    [SerializeField]
    private GameObject m_ButtonObj_base = null;     //ボタンオブジェクトベース
    [SerializeField]
    private GameObject m_ButtonObj_parent = null;   //ボタンオブジェクト親

    //メニュー情報（会話対象NPCの持つメニュー情報をリスト化したもの）
    [SerializeField]
    private List<NPC_Menu> m_NPCMenuList = null;

    //メニューの背景のScrollViewオブジェクト
    [SerializeField]
    private GameObject m_ScrollViewObj = null;

    //ボタンテキスト色
    private readonly Color32 COLOR_QUEST = new Color32(128, 255, 255, 255);    //水色
    private readonly Color32 COLOR_NOT_ENOUGH_MONEY = new Color32(255, 128, 128, 255);  //赤

    //------------------------------------
    private void Start()
    {
        AdvDirectManager = SingletonMonoBehaviour<AdvDirectManager>.Instance;
        CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        // Close here makes the menu start hidden and unlocked.
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        MapManager = SingletonMonoBehaviour<MapManager>.Instance;
        ItemManager = SingletonMonoBehaviour<ItemManager>.Instance;
        ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;

        //閉じた状態で開始
        Close();
    }

    //------------------------------------
    private void Update()
    {

    }

    //------------------------------------
    //メニューのセットアップ
    public IEnumerator Setup(MapCharacter targetNPC)
    {
        // An NPC with no menu list leaves the menu untouched and does not take the lock.
        if (targetNPC.NPCMenuList == null)
        {
            yield break;
        }

        //二重起動防止
        if (m_IsSetupLocking)
        {
            yield break;
        }
        m_IsSetupLocking = true;

        //条件に合うメニューのみリストアップ
        List<NPC_Menu> activeMenuList = new List<NPC_Menu>();
        foreach (NPC_Menu menu in targetNPC.NPCMenuList)
        {
            if (GameManager.CompareFlagState(menu.scenarioFlags))
            {
                activeMenuList.Add(menu);
            }
        }
        // This is stored before any buttons are made. Each button's Index is its position in this
        // filtered list, and OnClickMenu uses that index to find the entry again.
        m_NPCMenuList = activeMenuList; //メニュー情報更新

        //ボタンの生成
        for (int i = 0; i < activeMenuList.Count; i++)
        {
            NPC_Menu npcMenu = activeMenuList[i];

            //フラグ情報チェック
            if (!GameManager.CompareFlagState(npcMenu.scenarioFlags))
            {
                continue;
            }

            //クエストや鑑定などの条件チェック、O/Xでメニュー表示判定
            switch (npcMenu.type)
            {
                //アイテム識別
                case NPC_MENU_TYPE.ITEM_IDENT:
                    // Identification is offered only while at least one unidentified item is held.
                    if (GameManager.GetUnidentInventoryCount() < 1)
                    {
                        continue;
                    }
                    break;

                //クエスト受注
                case NPC_MENU_TYPE.QUEST_ORDER:
                    //クエストパラメータをチェック
                    Data_Quest.Param quest_param = ParamManager.GetQuestParam(npcMenu.quest_id);
                    // A quest entry is skipped if its parameters are missing, if it is already
                    // cleared or already ordered, or if its open flag is set and that flag is not
                    // yet true. An open flag of -1 means the quest has no open condition.
                    if (quest_param == null)
                    {
                        continue;
                    }
                    //そのクエストがクリア済み
                    if (GameManager.IsClearedQuest(npcMenu.quest_id))
                    {
                        continue;
                    }
                    //すでに受注している
                    if (GameManager.IsOrderedQuest(npcMenu.quest_id))
                    {
                        continue;
                    }
                    //開放条件
                    if (quest_param.open_flag != -1)
                    {
                        // The open condition is checked by building a single flag state that
                        // requires that flag to be true.
                        ScenarioFlagState flagState = new ScenarioFlagState();
                        flagState.idx = quest_param.open_flag;
                        flagState.state = true;

                        //条件に合っているかチェック
                        if (!GameManager.CompareFlagState(flagState))
                        {
                            continue;
                        }
                    }
                    break;
            }

            //メニューボタン生成
            GameObject btnObj = Object.Instantiate(m_ButtonObj_base, m_ButtonObj_parent.transform);
            while (btnObj == null)
            {
                yield return new WaitForEndOfFrame();
            }
            btnObj.SetActive(true);
            btnObj.name = "Menu_" + i.ToString();
            CharacterAccessMenu_Btn btn = btnObj.GetComponent<CharacterAccessMenu_Btn>();
            // Index must match the entry's position in m_NPCMenuList, or a click would run a
            // different entry.
            btn.Index = i;
            // This default label is replaced below for identification and quest entries.
            btn.DispName_text = UIManager.GetUIText(npcMenu.uiText_id);

            //メニュー種別ごとの表示調整処理
            switch (npcMenu.type)
            {
                case NPC_MENU_TYPE.ITEM_IDENT:  //物品鑑定
                    int price = ItemManager.GetAllIdentPrice();
                    // The label becomes a fixed text, a line break and the total price in
                    // parentheses. For example, 12500 is shown as (12,500 followed by the unit
                    // text, with an extra space before the unit in English.
                    btn.DispName_text = UIManager.GetUIText(210) + '\n';
                    btn.DispName_text += " (" + price.ToString("N0");

                    //英語表記の場合は数値と単位の間に空白を入れる
                    if (SingletonMonoBehaviour<ConfigManager>.Instance.Language == LANG_SETTING.EN)
                    {
                        btn.DispName_text += " ";
                    }

                    btn.DispName_text += UIManager.GetUIText(110) + ")";

                    //お金足りなかったら赤くする
                    if (price > GameManager.Money)
                    {
                        // Red only when the price is above the money held; an equal amount keeps
                        // the default colour.
                        btn.DispName_color = COLOR_NOT_ENOUGH_MONEY;
                    }
                    break;

                //クエスト受注
                case NPC_MENU_TYPE.QUEST_ORDER:
                    btn.DispName_text = UIManager.GetUIText(281); //「(クエスト名)受注」
                    btn.DispName_text += GameManager.GetQuestName(npcMenu.quest_id);
                    btn.DispName_color = COLOR_QUEST;
                    break;
            }
        }

        //座標の修正
        Vector2 pos = targetNPC.transform.position;
        // Placement starts two world units above the NPC.
        pos.y += 2.0f;  //NPCの少し上に配置

        //左右上下のカメラからはみ出さないように補正
        MapCamera mapCamera = MapManager.GetGameMapCamera();
        Vector2 cameraMinPos = mapCamera.GetCameraMinPos();
        Vector2 cameraMaxPos = mapCamera.GetCameraMaxPos();

        // The menu's half extent in world units is the scroll view size times this object's scale,
        // divided by two.
        Vector2 scale = GetComponent<RectTransform>().localScale;
        Vector2 scrollViewSize = m_ScrollViewObj.GetComponent<RectTransform>().sizeDelta;

        //カメラ枠より左へメニューがはみ出していたら、はみ出した分をNPCの座標に足して移動させる
        Vector2 menuMinPos = pos;
        // For example, a 400 by 200 scroll view at scale 0.01 gives half extents of 2 and 1, so a
        // menu centred at x=10 spans 8 to 12.
        menuMinPos.x -= scrollViewSize.x * scale.x / 2f;
        menuMinPos.y -= scrollViewSize.y * scale.y / 2f;

        cameraMinPos.x += 4f;   //移動制限画像の余白分調整

        // Example: with a camera min x of 5, which becomes 9 after the 4-unit margin, a menu left
        // edge of 8 shifts pos.x right by 1.
        if (menuMinPos.x < cameraMinPos.x)
        {
            pos.x += cameraMinPos.x - menuMinPos.x;
        }
        if (menuMinPos.y < cameraMinPos.y)
        {
            pos.y += cameraMinPos.y - menuMinPos.y;
        }

        //カメラ枠より右へメニューがはみ出していたら、はみ出した分をNPCの座標に足して移動させる
        Vector2 menuMaxPos = pos;
        // The max edges are taken from the already corrected pos. The right and top checks run
        // last, so if the menu is larger than the camera area, the right and top edges decide
        // where it ends up.
        menuMaxPos.x += scrollViewSize.x * scale.x / 2f;
        menuMaxPos.y += scrollViewSize.y * scale.y / 2f;

        if (menuMaxPos.x > cameraMaxPos.x)
        {
            pos.x -= menuMaxPos.x - cameraMaxPos.x;
        }
        if (menuMaxPos.y > cameraMaxPos.y)
        {
            pos.y -= menuMaxPos.y - cameraMaxPos.y;
        }

        // Only this object's position changes; the menu stays hidden until Open is called.
        transform.position = pos;
    }

    //------------------------------------
    //メニューの開放
    public void Open()
    {
        // Open does not build anything, so the buttons shown are the ones made by the last Setup.
        m_IsOpen = true;
        m_CanvasGroup.alpha = 1.0f;
        m_CanvasGroup.blocksRaycasts = true;
    }

    //------------------------------------
    //メニューを閉じる
    public void Close()
    {
        m_IsOpen = false;
        m_CanvasGroup.alpha = 0.0f;
        m_CanvasGroup.blocksRaycasts = false;

        // The list is cleared here, so OnClickMenu only has entries to use between Setup and
        // Close.
        m_NPCMenuList = null;

        //追加されたボタンを全て削除（BaseのDeleteは行わず）
        CharacterAccessMenu_Btn[] btns = m_ButtonObj_parent.GetComponentsInChildren<CharacterAccessMenu_Btn>();
        foreach (CharacterAccessMenu_Btn btn in btns)
        {
            // The template is found by instance ID and kept, so later Setups can clone it again.
            if (btn.gameObject.GetInstanceID() != m_ButtonObj_base.GetInstanceID())
            {
                Destroy(btn.gameObject);
            }
        }

        //二重起動防止
        m_IsSetupLocking = false;
    }

    //------------------------------------
    //メニューの対象がクリックされた場合の処理
    public void OnClickMenu(int idx)
    {
        // idx is the button's position in the filtered list saved by Setup.
        NPC_Menu npcMenu = m_NPCMenuList[idx];

        // Closing runs after the entry is handed to UIManager, clearing the list and the buttons.
        UIManager.ExecNPCMenu(npcMenu, true);

        //メニューを閉じる
        Close();
    }
}
