/*
 * Makes a spotlight's intensity drift endlessly between two bounds derived from its starting
 * intensity. Start picks a random starting intensity between the bounds and a random first
 * direction. SetTween_ToMin and SetTween_ToMax then hand over to each other through iTween
 * completion callbacks, and both apply their values through UpdateTween_Intensity. OnDestroy stops
 * the tweens.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class MapCamera_ObliqueLight : MonoBehaviour {
    private float m_MinIntensity;
    private float m_MaxIntensity;

    [SerializeField] private Light SpotLight = null;
    [SerializeField] private float m_TweenTime = 0.0f;
    [SerializeField] private float m_MinRate = 0.0f;
    [SerializeField] private float m_MaxRate = 0.0f;

    // Use this for initialization
    void Start () {
        // Without an assigned light, the Light required on this object is used and forced to the
        // spot type.
        if (SpotLight == null) {
            SpotLight = GetComponent<Light>();
            if (SpotLight.type != LightType.Spot) {
                SpotLight.type = LightType.Spot;
            }
        }

        float startIntensity = SpotLight.intensity;
        // For example, a starting intensity of 2 with rates 0.5 and 1.5 gives bounds of 1 and 3.
        m_MinIntensity = startIntensity * m_MinRate;
        m_MaxIntensity = startIntensity * m_MaxRate;

        SpotLight.intensity = Random.Range(m_MinIntensity, m_MaxIntensity);

        // The integer Random.Range excludes its maximum, so randcase is 0 or 1 and each direction
        // is equally likely.
        int randcase = Random.Range(0, 2);
        switch (randcase) {
            case 0: {
                SetTween_ToMin();
            } break;
            case 1: {
                SetTween_ToMax();
            } break;
        }
    }

    private void SetTween_ToMin() {
        // Each leg lasts a random time between m_TweenTime and half a second more, so the swing
        // speed varies from leg to leg.
        float tweenTime = Random.Range(m_TweenTime, m_TweenTime + 0.5f);

        iTween.ValueTo(gameObject, iTween.Hash(
            "from",     SpotLight.intensity,
            "to",       m_MinIntensity,
            "time",     tweenTime,
            "onupdatetarget",   gameObject,
            "onupdate",         "UpdateTween_Intensity",
            "oncompletetarget",     gameObject,
            "oncomplete",           "SetTween_ToMax",
            "easeType", iTween.EaseType.linear
        ));
    }

    private void SetTween_ToMax() {
        float tweenTime = Random.Range(m_TweenTime, m_TweenTime + 0.5f);

        iTween.ValueTo(gameObject, iTween.Hash(
            "from",     SpotLight.intensity,
            "to",       m_MaxIntensity,
            "time",     tweenTime,
            "onupdatetarget", gameObject,
            "onupdate",         "UpdateTween_Intensity",
            "oncompletetarget",     gameObject,
            "oncomplete",           "SetTween_ToMin",
            "easeType", iTween.EaseType.linear
        ));
    }

    private void UpdateTween_Intensity(float value) {
        SpotLight.intensity = value;
    }

    //-----------------------------------------
    void OnDestroy() {
        iTween.Stop(gameObject);
    }
}
