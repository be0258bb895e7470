/*
 * Drives a full-screen fade overlay that survives scene loads by tweening a CanvasGroup's alpha
 * with iTween. Start makes the overlay opaque. FadeIn tweens alpha from its current value to 0 and
 * FadeOut back to 1; each first stops any tween running on this object, then waits in a coroutine
 * until Start has run. iTween reports each step through UpdateTween, which sets the alpha during a
 * fade.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FadeManager : SingletonMonoBehaviour<FadeManager>
{
    bool m_IsEndInit = false;
    public CanvasGroup CanvasGroup;
    public Image FadeScreen;

    private void Awake()
    {
        if (this != Instance)
        {
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
    }

    // Start is called before the first frame update
    private void Start()
    {
        // The overlay starts fully covering the screen, so the first scene stays hidden until a
        // FadeIn.
        CanvasGroup.alpha = 1;

        m_IsEndInit = true;
    }

    // Update is called once per frame
    private void Update()
    {

    }

    public void FadeIn(float time, float delay=0)
    {
        iTween.Stop(this.gameObject);
        StartCoroutine(_FadeIn(time, delay));
    }

    IEnumerator _FadeIn(float time, float delay)
    {
        // Waiting for Start means the tween's starting value is read after alpha has been set to
        // 1.
        while (!m_IsEndInit)
        {
            yield return null;
        }

        SetTween(CanvasGroup.alpha, 0, time, delay);

    }

    public void FadeOut(float time, float delay=0)
    {
        iTween.Stop(this.gameObject);
        StartCoroutine(_FadeOut(time, delay));
    }

    IEnumerator _FadeOut(float time, float delay)
    {
        while (!m_IsEndInit)
        {
            yield return null;
        }

        SetTween(CanvasGroup.alpha, 1, time, delay);
    }

    public void SetColor(Color32 color)
    {
        FadeScreen.color = color;
    }

    private void SetTween(float from, float to, float time, float delay)
    {
        // The "onupdate" string must match the UpdateTween method name, because iTween calls that
        // method by name on this GameObject.
        iTween.ValueTo(this.gameObject, iTween.Hash(
            "from", from,
            "to", to,
            "delay", delay,
            "time", time,
            "onupdatetarget", this.gameObject,
            "onupdate", "UpdateTween"
            ));
    }

    void UpdateTween(float value)
    {
        CanvasGroup.alpha = value;
    }

    private void OnDestroy()
    {
        iTween.Stop(this.gameObject);
    }
}
