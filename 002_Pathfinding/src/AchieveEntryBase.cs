/*
 * Fills one achievement row in a list. SetData looks up the achievement's parameters by id, then
 * either shows its localized name and description in full color or dims the row and shows generic
 * locked texts. GetName and GetDescription pick the field for the configured language, and
 * GetDescription places the achievement's target value between two text fragments for count-based
 * types. The manager references are fetched inside SetData, so SetData must run before either
 * helper.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

public class AchieveEntryBase : MonoBehaviour
{
    /// <summary>
    /// These singleton references are set in SetData rather than Start, so they are ready as soon
    /// as SetData is called, even on a freshly instantiated row.
    /// </summary>
    private ParamManager ParamManager;
    private ConfigManager ConfigManager;
    private GameManager GameManager;
    private UIManager UIManager;

    /*---------------------------------
     * const
     * --------------------------------*/
    readonly Color32 ENABLE_COLOR  = new Color32(0xFF, 0xFF, 0xFF, 0xFF);
    /// <summary>
    /// Half-brightness gray for the name, description and icon of locked entries; the opaque white
    /// above restores their normal look.
    /// </summary>
    readonly Color32 DISABLE_COLOR = new Color32(0x80, 0x80, 0x80, 0xFF);

    /*---------------------------------
     * SERIALIZE_FIELD
     * --------------------------------*/
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Text name;
    [SerializeField]
    private Text description;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetData(int id)
    {
        ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;
        ConfigManager = SingletonMonoBehaviour<ConfigManager>.Instance;
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;

        // When no parameters exist for the id, nothing below runs and the row keeps whatever texts
        // and colors it already had.
        Data_Achievement.Param param = ParamManager.GetAchievementParam(id);
        if (param != null)
        {
            //解除済みの場合表示
            if (GameManager.IsUnlockedAchieve(id) == true)
            {
                //データを表示する
                name.color = ENABLE_COLOR;
                description.color = ENABLE_COLOR;
                icon.color = ENABLE_COLOR;

                name.text = GetName(param);
                description.text = GetDescription(param);
            }
            //未解除の場合未入手である表記とする
            else
            {
                //色を暗くする
                name.color = DISABLE_COLOR;
                description.color = DISABLE_COLOR;
                icon.color = DISABLE_COLOR;

                // Locked entries show fixed UI texts 3400 and 3401 in place of the real name and
                // description, so those stay hidden until the achievement is unlocked.
                name.text = UIManager.GetUIText(3400, DEFINE.LANG_SETTING.NONE);
                description.text = UIManager.GetUIText(3401, DEFINE.LANG_SETTING.NONE);
            }
        }
    }

    private string GetName(Data_Achievement.Param param)
    {
        // Returned unchanged when the configured language is none of the three handled ones.
        string ret = "!ERROR";
        switch (ConfigManager.Language)
        {
            case DEFINE.LANG_SETTING.JP: ret = param.name_jp; break;
            case DEFINE.LANG_SETTING.EN: ret = param.name_en; break;
            case DEFINE.LANG_SETTING.ZH_CN: ret = param.name_zhcn; break;
        }
        return ret;
    }

    private string GetDescription(Data_Achievement.Param param)
    {
        // Returned when the language is unhandled or the chosen description array is null.
        string ret = "!ERROR";
        string[] description = null;

        DEFINE.LANG_SETTING lang = ConfigManager.Language;

        switch (lang)
        {
            case DEFINE.LANG_SETTING.JP: description = param.description_jp; break;
            case DEFINE.LANG_SETTING.EN: description = param.description_en; break;
            case DEFINE.LANG_SETTING.ZH_CN: description = param.description_zhcn; break;
        }

        if (description == null)
        {
            return ret;
        }

        int value = param.value;
        switch (param.type)
        {
            case "MOVE_DISTANCE":
            case "KILL_ENEMY_COUNT":
            case "KILL_ELITE_COUNT":
            case "DROP_LEGENDARY_COUNT":
            case "ALL_PART_EQUIP":
            case "ALL_PART_EQUIP_LEGEND":
            case "EDIT_AFFIX_COUNT":
            case "CONVERSION_COUNT":
                ret = description[0];
                // With a target of 1 or less, only the first fragment is shown. Example: value 50
                // in English gives description[0] + "50" + " " + description[1]; in Japanese or
                // Chinese the space is left out.
                if (value > 1)
                {
                    ret += value;
                    if(ConfigManager.Language == DEFINE.LANG_SETTING.EN)
                    {
                        ret += " ";
                    }
                    ret += description[1];
                }
                break;
            // Other achievement types have no count to insert and show only the first fragment.
            default:
                ret = description[0];
                break;
        }

        return ret;
    }
}
