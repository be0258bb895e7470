/*
 * Shows one shortcut-move destination and locks or unlocks it as scenario flags change. Each frame
 * it asks GameManager.CompareFlagState about the entry's flags. When they pass, it unlocks the
 * slot: map name, white icon and a clickable button. When they stop passing, it locks it again:
 * gray text, black icon. While unlocked, it maps the current map to its outdoor parent and
 * disables the button for the map the player is already on. Start fetches the three manager
 * singletons before the first Close. Every check is skipped while a map loads or during map change
 * and ADV steps.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ショートカット移動から飛べる場所の管理
/// </summary>
public class ShortcutMove_Entry : MonoBehaviour
{
    private GameManager GameManager;
    private UIManager UIManager;
    private MapManager MapManager;

    // 解放されてるかどうか
    private bool isUnlocked;

    [SerializeField] private Common.ScenarioFlagState[] scenarioFlags = default;
    [SerializeField] private int mapID = default;
    [SerializeField] private int mapChangerID = default;
    [SerializeField] private Image icon = default;
    [SerializeField] private Button button = default;
    [SerializeField] private Text mapNameTxt = default;

    // Start is called before the first frame update
    void Start()
    {
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        MapManager = SingletonMonoBehaviour<MapManager>.Instance;
        // Starts locked; Update unlocks on the first frame the flags pass.
        Close();
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing changes while a map loads or during map change and ADV steps, so the entry keeps
        // what it last showed.
        if (GameManager.IsNowMapLoading()
        || GameManager.GetGameStep() == Common.DEFINE.GAME_STEP.GAME_MAPCHANGE
        || GameManager.GetGameStep() == Common.DEFINE.GAME_STEP.ADV_START
        || GameManager.GetGameStep() == Common.DEFINE.GAME_STEP.ADV_MAIN
        || GameManager.GetGameStep() == Common.DEFINE.GAME_STEP.ADV_END)
        {
            return;
        }

        // 解放条件を満たしている
        if (GameManager.CompareFlagState(scenarioFlags))
        {
            if (isUnlocked == false)
            {
                Open();
            }

            int applyMapID = GameManager.CurrentMapID;

            // 建物内などにいる場合は対応する外のマップとして扱う
            switch (applyMapID)
            {
                case 101:
                    applyMapID = 100;
                    break;
                case 102:
                    applyMapID = 100;
                    break;
                case 111:
                    applyMapID = 110;
                    break;
                case 112:
                    applyMapID = 110;
                    break;
                case 201:
                    applyMapID = 200;
                    break;
                case 211:
                    applyMapID = 210;
                    break;
                case 221:
                    applyMapID = 220;
                    break;
                case 231:
                    applyMapID = 230;
                    break;
                case 241:
                    applyMapID = 240;
                    break;
                case 251:
                    applyMapID = 250;
                    break;
                case 261:
                    applyMapID = 260;
                    break;
                case 271:
                    applyMapID = 270;
                    break;
            }

            //今いるマップなら、黄色く表示
            if (mapID == applyMapID && button.interactable == true)
            {
                // Both branches also test interactable, so colour and state change only on a
                // transition. Open runs earlier in the same frame and leaves the button
                // interactable, so a newly unlocked entry for the current map turns yellow at
                // once.
                mapNameTxt.color = Color.yellow;
                button.interactable = false;
            }
            else if (mapID != applyMapID && button.interactable == false)
            {
                mapNameTxt.color = Color.white;
                button.interactable = true;
            }
        }
        else // 解放条件を満たしていない
        {
            if (isUnlocked == true)
            {
                Close();
            }
        }
    }

    /// <summary>
    /// 解放されている時、UIを有効にする
    /// </summary>
    private void Open()
    {
        mapNameTxt.color = Color.white;
        // The map name is filled in only on unlock; while locked, Close shows UI text 3400
        // instead.
        mapNameTxt.text = MapManager.GetMapName(mapID, Common.DEFINE.LANG_SETTING.NONE);
        icon.color = Color.white;
        button.interactable = true;
        isUnlocked = true;
    }

    /// <summary>
    /// 解放されていない時、UIを無効にする。
    /// </summary>
    private void Close()
    {
        mapNameTxt.color = Color.gray;
        mapNameTxt.text = UIManager.GetUIText(3400,
            Common.DEFINE.LANG_SETTING.NONE);
        icon.color = Color.black;
        button.interactable = false;
        isUnlocked = false;
    }

    /// <summary>
    /// ボタンを押したときのコールバック
    /// </summary>
    public void OnClick()
    {
        UIManager.ChangeUIMode(Common.DEFINE.UI_MODE.NONE);
        // Assigned before ExecMapChange so the changer ID is already set when the change starts.
        MapManager.PlayerSetChangerID = mapChangerID;
        MapManager.ExecMapChange(mapID, 0f);
    }
}
