/*
 * Sets up the game-over panel from the current map and sends the player onward from its buttons.
 * Start shows m_ViewHEV only when the map's act category is neither NONE nor ACT4, and shows
 * m_Continue only when MapManager permits continuing there; if continuing is not permitted, both
 * are hidden. Each button handler first stops the panel from blocking raycasts and sets the UI
 * mode to NONE, then asks MapManager or UIManager for the next step.
 */
using Common;
using static Common.DEFINE;
using UnityEngine;

public class UI_GameOverPrefab : MonoBehaviour
{
    private UIManager UIManager;
    private GameManager GameManager;
    private MapManager MapManager;
    private CharacterManager CharacterManager;

    [SerializeField] private GameObject m_ViewHEV;
    [SerializeField] private GameObject m_Continue;

    [SerializeField] private CanvasGroup m_CanvasGroup;

    /// <summary>
    /// Kept from Start so OnClick_ViewHEV can choose its destination without looking the map up
    /// again.
    /// </summary>
    private MAP_ACT_CATEGORY m_ActCategory = MAP_ACT_CATEGORY.NONE;

    void Start()
    {
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        MapManager = SingletonMonoBehaviour<MapManager>.Instance;
        CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;

        int nowMapID = GameManager.CurrentMapID;

        // リスポーンMAPが触手ダンジョンの場合
        m_ActCategory = MapManager.GetActCategory(nowMapID);
        if (m_ActCategory != MAP_ACT_CATEGORY.NONE && m_ActCategory != MAP_ACT_CATEGORY.ACT4)
            m_ViewHEV.SetActive(true);
        else
            m_ViewHEV.SetActive(false);

        // リスポーンMAPが拠点の場合
        if (MapManager.IsPermitContinue(nowMapID))
        {
            m_Continue.SetActive(true);
        }
        else
        {
            // 何かミスってるので直しとく
            m_Continue.SetActive(false);
            m_ViewHEV.SetActive(false);
        }
    }

    void Update()
    {

    }

    public void OnClick_ViewHEV()
    {
        // 判断が早すぎると、ボタン連打でbossMapに移動できてちょっと面白くなってしまうのでブロックするのがよさそう
        m_CanvasGroup.blocksRaycasts = false;
        UIManager.ChangeUIMode(UI_MODE.NONE);

        // ACT1 to ACT3 each have their own destination map ID; any other category falls back to
        // the ACT1 destination.
        switch (m_ActCategory)
        {
            case MAP_ACT_CATEGORY.ACT1:
                MapManager.ExecMapChange(8000);
                break;
            case MAP_ACT_CATEGORY.ACT2:
                MapManager.ExecMapChange(8001);
                break;
            case MAP_ACT_CATEGORY.ACT3:
                MapManager.ExecMapChange(8002);
                break;
            default:
                MapManager.ExecMapChange(8000);
                break;
        }
    }

    public void OnClick_Continue()
    {
        // 判断が早すぎると、ボタン連打でbossMapに移動できてちょっと面白くなってしまうのでブロックするのがよさそう
        m_CanvasGroup.blocksRaycasts = false;
        UIManager.ChangeUIMode(UI_MODE.NONE);

        // Continue always leads to one fixed map ID, whatever map the game ended on.
        MapManager.ExecMapChange(110);
    }

    public void OnClick_ReturnTitle()
    {
        // 入力を封じる
        m_CanvasGroup.blocksRaycasts = false;
        UIManager.ChangeUIMode(UI_MODE.NONE);

        // 次のフレームで
        UIManager._ReturnMapToTitle();
    }

    public void OnClick_QuitGame()
    {
        // 入力を封じる
        m_CanvasGroup.blocksRaycasts = false;
        UIManager.ChangeUIMode(UI_MODE.NONE);

        // 次のフレームで
        UIManager._QuitGame();
    }
}
