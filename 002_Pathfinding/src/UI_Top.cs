using UnityEngine;

/// <summary>
/// IngameのUIトップ
/// </summary>
public class UI_Top : MonoBehaviour
{
    [SerializeField] SpriteMask m_HPParticleSpriteMask;
    [SerializeField] SpriteMask m_MPParticleSpriteMask;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// UIの表示
    /// </summary>
    public void Open()
    {
        // 表示
        CanvasGroup canvasGroup = this.GetComponent<CanvasGroup>();
        canvasGroup.alpha = 1.0f;
        canvasGroup.blocksRaycasts = true;

        // The HP and MP particle masks follow the UI's visibility, so the masks do not act while
        // the UI is hidden.
        m_HPParticleSpriteMask.enabled = true;
        m_MPParticleSpriteMask.enabled = true;
    }

    /// <summary>
    /// UIの非表示
    /// </summary>
    public void Close()
    {
        // 非表示
        CanvasGroup canvasGroup = this.GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0.0f;
        canvasGroup.blocksRaycasts = false;

        m_HPParticleSpriteMask.enabled = false;
        m_MPParticleSpriteMask.enabled = false;
    }
}
