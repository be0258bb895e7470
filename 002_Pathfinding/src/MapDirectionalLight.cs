/*
 * Drives the map's directional light. Once map loading has ended and the game reaches ADV_START,
 * it applies the current map's intensity and color from ParamManager. While the map-view UI is
 * open it switches to a fixed gray, full-intensity light, and it restores the map values after
 * leaving that view. m_IsSetParam is cleared during loading so that each new map gets its own
 * settings.
 */
using UnityEngine;
using DEFINE = Common.DEFINE;


public class MapDirectionalLight : MonoBehaviour
{
    private enum MODE
    {
        NORMAL,
        UI_MAPVIEW
    }

    //-------------------------------------
    /// Other
    //-------------------------------------
    GameManager         GameManager;
    ParamManager        ParamManager;
    UIManager           UIManager;
    MODE                mode;

    //-------------------------------------
    /// Local Valuable
    //-------------------------------------
    [SerializeField]
    bool                m_IsSetParam;

    //-------------------------------------
    /// Function
    //-------------------------------------
    private void Start()
    {
        GameManager     = SingletonMonoBehaviour<GameManager>.Instance;
        ParamManager    = SingletonMonoBehaviour<ParamManager>.Instance;
        UIManager       = SingletonMonoBehaviour<UIManager>.Instance;
        mode            = MODE.NORMAL;
    }

    private void Update()
    {
        if (GameManager.IsNowMapLoading())
        {
            if (m_IsSetParam)
            {
                m_IsSetParam = false;
            }
            return;
        }

        // The map values are first applied at ADV_START, and until then the mode switch below is
        // skipped.
        if (GameManager.GetGameStep() == DEFINE.GAME_STEP.ADV_START && !m_IsSetParam)
        {
            SetParam();
            m_IsSetParam = true;
        }
        if (m_IsSetParam)
        {
            if (GameManager.GetGameStep() == DEFINE.GAME_STEP.UI_MAIN && UIManager.UIMode == DEFINE.UI_MODE.MAP_VIEW && mode != MODE.UI_MAPVIEW)
            {
                mode = MODE.UI_MAPVIEW;
                SetMapViewMode();
            }
            else if (GameManager.GetGameStep() != DEFINE.GAME_STEP.UI_MAIN && UIManager.UIMode != DEFINE.UI_MODE.MAP_VIEW && mode != MODE.NORMAL)
            {
                // Returning to normal requires both that the step has left UI_MAIN and that the UI
                // mode has left MAP_VIEW.
                mode = MODE.NORMAL;
                SetParam();
            }
        }
    }

    private void SetParam()
    {
        Data_Map.Param param = ParamManager.GetCurrentMapParam();
        // With no map parameters, the light keeps its current values.
        if (param == null) return;

        Light self = GetComponent<Light>();
        self.intensity = param.DirLightIntensity;
        Color32 c = new Color32(255, 255, 255, 255);
        // Casting to byte keeps only the low 8 bits, so the stored components act as values from 0
        // to 255.
        c.r = (byte)param.DirLightColor_r;
        c.g = (byte)param.DirLightColor_g;
        c.b = (byte)param.DirLightColor_b;
        self.color = c;
    }

    private void SetMapViewMode()
    {
        Light self = GetComponent<Light>();
        Color32 c = new Color32(160, 160, 160, 255);
        self.intensity = 1.0f;
        self.color = c;
    }
}
