/*
 * One button in the tutorial list. Start loads the tutorial's params by id and shows the name in
 * the configured language. Open, called by UI_Tutorial, enables the button only if GameManager
 * reports that tutorial as passed. A click passes the tutorial's adv label to AdvDirectManager in
 * viewer mode and closes the UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_TutorialEntry : MonoBehaviour
{
    private ParamManager ParamManager;
    private GameManager GameManager;
    private ConfigManager ConfigManager;
    private AdvDirectManager AdvDirectManager;
    private AudioManager AudioManager;
    private UIManager UIManager;

    [SerializeField]
    private int id;

    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Button button;

    private readonly Color32 COLOR_ENABLE = new Color32(0xFF, 0xFF, 0xFF, 0xFF);
    private readonly Color32 COLOR_DISABLE = new Color32(0x80, 0x80, 0x80, 0xFF);

    void Start()
    {
        ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        ConfigManager = SingletonMonoBehaviour<ConfigManager>.Instance;
        AdvDirectManager = SingletonMonoBehaviour<AdvDirectManager>.Instance;
        AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;

        Data_Tutorial.Param param = ParamManager.GetTutorialParam(id);

        // Stays as the label when the language is not JP, EN or ZH_CN.
        string name = "!ERROR";
        switch (ConfigManager.Language)
        {
            case Common.DEFINE.LANG_SETTING.JP:
                {
                    name = param.name_jp;
                    break;
                }
            case Common.DEFINE.LANG_SETTING.EN:
                {
                    name = param.name_en;
                    break;
                }
            case Common.DEFINE.LANG_SETTING.ZH_CN:
                {
                    name = param.name_zhcn;
                    break;
                }
        }

        nameText.text = name;
    }

    void Update()
    {

    }

    public void Open()
    {
        // Uses the GameManager reference fetched in Start, so Open must not be called before this
        // entry's Start has run.
        if(GameManager.IsPassedTutorial(id))
        {
            button.interactable = true;
            nameText.color = COLOR_ENABLE;
        }
        else
        {
            button.interactable = false;
            nameText.color = COLOR_DISABLE;
        }
    }

    public void OnClickEntry()
    {
        AudioManager.PlaySE("SE0010");

        Data_Tutorial.Param param = ParamManager.GetTutorialParam(id);
        string label = param.advLabel;

        // The label and viewer flag are set before the UI mode changes to NONE, so they are
        // already in place when the menu closes.
        AdvDirectManager.SetEVLabel(label);
        AdvDirectManager.IsTutorialViewerMode = true;
        UIManager.ChangeUIMode(Common.DEFINE.UI_MODE.NONE);
    }
}
