/*
 * Makes a point light flicker by tweening its intensity back and forth between the inspector value
 * and m_MinRate times that value. Start sets a random starting intensity. SetTween_ToMin and
 * SetTween_ToMax then call each other through iTween's oncomplete callback, each taking
 * m_TweenTime, and UpdateTween_Intensity writes each tweened value to the Light.
 */
using UnityEngine;

public class MapEffect_PointLight : MonoBehaviour
{
    //-------------------------------------
    /// Local Variable
    //-------------------------------------
    [SerializeField]
    float       m_TweenTime = 0.2f;

    [SerializeField]
    float       m_MinRate = 0.9f;


    float       m_MaxIntensity;
    float       m_MinIntensity;

    //-------------------------------------
    /// Function
    //-------------------------------------
    private void Start()
    {
        m_MaxIntensity = GetComponent<Light>().intensity;
        // For example, an intensity of 2.0 with a rate of 0.9 gives a range from 1.8 to 2.0.
        m_MinIntensity = m_MaxIntensity * m_MinRate;
        GetComponent<Light>().intensity = Random.Range(m_MinIntensity, m_MaxIntensity + 1.0f);
        SetTween_ToMin();
    }

    private void Update()
    {
    }

    private void SetTween_ToMin()
    {
        // Each tween starts from the light's current intensity, so the first leg begins at the
        // random starting value.
        iTween.ValueTo(
            gameObject,
            iTween.Hash(
                "from", GetComponent<Light>().intensity,
                "to", m_MinIntensity,
                "time", m_TweenTime,
                "onupdatetarget", gameObject,
                "onupdate", "UpdateTween_Intensity",
                "oncompletetarget", gameObject,
                "oncomplete", "SetTween_ToMax",
                "easeType", iTween.EaseType.linear));
    }

    private void SetTween_ToMax()
    {
        iTween.ValueTo(
            gameObject,
            iTween.Hash(
                "from", GetComponent<Light>().intensity,
                "to", m_MaxIntensity,
                "time", m_TweenTime,
                "onupdatetarget", gameObject,
                "onupdate", "UpdateTween_Intensity",
                "oncompletetarget", gameObject,
                "oncomplete", "SetTween_ToMin",
                "easeType", iTween.EaseType.linear));
    }

    private void UpdateTween_Intensity(float value)
    {
        GetComponent<Light>().intensity = value;
    }

    private void OnDestroy()
    {
        // Stopping the object's tweens ends the ping-pong chain.
        iTween.Stop(gameObject);
    }
}
