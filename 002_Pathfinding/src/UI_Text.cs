/*
 * Fills the attached Text with the UI string for m_id and fetches it again when the configured
 * language changes. Start launches _Start, which waits for UIManager to finish init before setting
 * the first text, and then for ConfigManager before recording the language. Update does nothing
 * until both managers report that init is complete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Text : MonoBehaviour
{
    UIManager UIManager;
    ConfigManager ConfigManager;

    [SerializeField] int m_id;

    /// <summary>
    /// The language that the current text was fetched for.
    /// </summary>
    Common.DEFINE.LANG_SETTING m_Lang;

    // Start is called before the first frame update
    void Start()
    {
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        ConfigManager = SingletonMonoBehaviour<ConfigManager>.Instance;

        StartCoroutine(_Start());
    }

    void Update()
    {
        if (!UIManager.IsEndInit)
        {
            return;
        }

        if (!ConfigManager.IsEndInit)
        {
            return;
        }

        // On a language switch, the string for the same m_id is fetched again.
        if (m_Lang != ConfigManager.Language)
        {
            m_Lang = ConfigManager.Language;

            Text text = this.GetComponent<Text>();
            text.text = UIManager.GetUIText(m_id);
        }
    }

    IEnumerator _Start()
    {
        // yield null re-checks once per frame.
        while (!UIManager.IsEndInit)    // UIManagerの初期化完了待ち
        {
            yield return null;
        }

        Text text = this.GetComponent<Text>();
        if (text != null)
        {
            text.text = UIManager.GetUIText(m_id);
        }

        while (!ConfigManager.IsEndInit)    // ConfigManagerの初期化完了待ち
        {
            yield return null;
        }

        m_Lang = ConfigManager.Language;
    }
}
