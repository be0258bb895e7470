/*
 * Sets up a point light on a map character from the current map's parameters once loading is
 * finished, and repeats that setup after each new map load. Update clears m_IsSetParam whenever a
 * map is loading or the parent MapCharacter has not finished init and load. SetParam therefore
 * runs one more time once all three conditions are met again.
 */
using UnityEngine;

public class CharacterPointLight : MonoBehaviour {
    private GameManager GameManager = null;
    private ParamManager ParamManager = null;
    //------------------------------------

    [SerializeField] private MapCharacter MapChar = null;
    [SerializeField] private bool m_IsSetParam = false;

    // Use this for initialization
    void Start () {
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;

        MapChar = GetComponentInParent<MapCharacter>();
    }

    // Update is called once per frame
    void Update () {
        if (GameManager.IsNowMapLoading() || !MapChar.IsEndInit || !MapChar.IsEndLoad) {
            if (m_IsSetParam) {
                m_IsSetParam = false;
            }
            return;
        }

        if (!m_IsSetParam) {
            SetParam();
            m_IsSetParam = true;
        }
    }

    private void SetParam() {
        var param = ParamManager.GetCurrentMapParam();
        var light = GetComponent<Light>();

        // The light is switched to zero first, so it stays dark when no map parameters exist and
        // for character types the switch does not handle.
        light.intensity = 0.0f;
        light.range = 0.0f;

        if (param == null) {
            return;
        }

        Vector3 pos = transform.position;
        pos.z = param.playerPointLightPos_z;
        transform.position = pos;

        switch (MapChar.CharType) {
            case Common.DEFINE.MAPCHAR_TYPE.PLAYER:
            case Common.DEFINE.MAPCHAR_TYPE.NPC: {//効果大
                light.intensity = param.playerPointLightIntensity;
                light.range = param.playerPointLightRange;
            } break;
            case Common.DEFINE.MAPCHAR_TYPE.ENEMY: {//効果小
                // Enemies get a quarter of the player values, e.g. intensity 2 and range 8 become
                // 0.5 and 2.
                light.intensity = param.playerPointLightIntensity * 0.25f;
                light.range = param.playerPointLightRange * 0.25f;
            } break;
        }
    }
}
