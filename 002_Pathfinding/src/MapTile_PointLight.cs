/*
 * Flickers a point light and shows or hides it by scenario flags. Start takes the light's
 * intensity as the maximum, derives the minimum from m_MinRate, picks a random start value, starts
 * an endless iTween loop between the two, and turns the light off. Update, which pauses while a
 * map loads, enables the light when the flags pass and the map light check allows it. Otherwise it
 * disables the light. The tween keeps running either way.
 */
using UnityEngine;
using System;

public class MapTile_PointLight : MonoBehaviour
{
    private GameManager GameManager = null;
    private MapManager MapManager = null;
    // =========================================================================
    /// <summary>PointLightの光量</summary>
    private float m_MaxIntensity = 0f;
    private float m_MinIntensity = 0f;

    private bool isActive = false;

    // シナリオフラグ配列
    [SerializeField]
    private Common.ScenarioFlagState[] scenarioFlags;

    /// <summary>
    /// Seconds for each half of the flicker, so one full down-and-up cycle lasts twice this.
    /// </summary>
    public float m_TweenTime = 0.2f;
    /// <summary>
    /// The minimum is the start intensity times this rate; for example, intensity 2 with 0.9
    /// flickers between 1.8 and 2.
    /// </summary>
    public float m_MinRate = 0.9f;

    [SerializeField]
    private bool isReferMapParam = true;


    // =========================================================================
    void Start()
    {
        this.GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        this.MapManager = SingletonMonoBehaviour<MapManager>.Instance;

        m_MaxIntensity = base.GetComponent<Light>().intensity;
        m_MinIntensity = m_MaxIntensity * m_MinRate;

        // The first tween runs from this random value, drawn between min and max + 1, down to min.
        base.GetComponent<Light>().intensity = UnityEngine.Random.Range(m_MinIntensity, m_MaxIntensity + 1f);
    
        SetTween_ToMin();

        // デフォは非表示
        SetActive(false);
    }

    // =========================================================================
    void Update()
    {
        if (this.GameManager.IsNowMapLoading() == true) { return; }


        // True when the light check passes, or always when isReferMapParam is false.
        bool be_ok;

        // マップパラメーターを参照するフラグ
        if (this.isReferMapParam == true)
        {

            if (this.MapManager.IsActivateLight() == true)
            {
                be_ok = true;
            }
            else
            {
                be_ok = false;
            }
        }
        else
        {
            be_ok = true;
        }

        // When be_ok is false, the light is disabled every frame without looking at isActive.
        if (be_ok == true)
        {
            // FlagStateの判定
            if (this.GameManager.CompareFlagState(scenarioFlags) == true && isActive == false)
            {
                SetActive(true);
            }
            else if (this.GameManager.CompareFlagState(scenarioFlags) == false && isActive == true)
            {
                SetActive(false);
            }
        }
        else
        {
            // LightをOFF（継続中のTweenがあれば続く）
            SetActive(false);
        }
    }

    // =========================================================================
    private void SetActive(bool b)
    {
        if (b == true)
        {
            base.GetComponent<Light>().enabled = true;
        }
        else
        {
            base.GetComponent<Light>().enabled = false;
        }

        isActive = b;
    }

    #region iTween 関連

    // <SetTween_ToMin>
    private void SetTween_ToMin()
    {
        // Each tween names the other as its oncomplete callback, giving a min-max loop until
        // OnDestroy stops it. The callbacks are found by method name.
        iTween.ValueTo(this.gameObject,
            iTween.Hash("from", base.GetComponent<Light>().intensity, "to", m_MinIntensity, "time", m_TweenTime,
            "onupdatetarget", this.gameObject, "onupdate", "UpdateTween_Intensity",
            "oncompletetarget", this.gameObject, "oncomplete", "SetTween_ToMax",
            "easeType", iTween.EaseType.linear
            ));
    }

    // <SetTween_ToMax>
    private void SetTween_ToMax()
    {
        iTween.ValueTo(this.gameObject,
            iTween.Hash("from", base.GetComponent<Light>().intensity, "to", m_MaxIntensity, "time", m_TweenTime,
            "onupdatetarget", this.gameObject, "onupdate", "UpdateTween_Intensity",
            "oncompletetarget", this.gameObject, "oncomplete", "SetTween_ToMin",
            "easeType", iTween.EaseType.linear
            ));
    }

    /// <summary>
    /// Called by iTween with each interpolated value, which is written straight to the light.
    /// </summary>
    private void UpdateTween_Intensity(float value)
    {
        base.GetComponent<Light>().intensity = value;

    }

    #endregion iTween

    private void OnDestroy()
    {
        // iTween
        iTween.Stop(this.gameObject);
    }

}
