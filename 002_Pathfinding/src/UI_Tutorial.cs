/*
 * Tutorial list screen. Open refreshes each UI_TutorialEntry child so its lock state is current,
 * then shows the panel through its CanvasGroup. Return plays a sound, hides the panel and switches
 * UIManager to the pause menu. Start hides the panel.
 */
using UnityEngine;

public class UI_Tutorial : MonoBehaviour
{
    private UIManager UIManager;
    private AudioManager AudioManager;

    void Start()
    {
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;

        Close();
    }

    void Update()
    {

    }

    public void Open()
    {
        UI_TutorialEntry[] entrys;
        entrys = GetComponentsInChildren<UI_TutorialEntry>();

        foreach(UI_TutorialEntry entry in entrys)
        {
            entry.Open();
        }

        {
            CanvasGroup grp = GetComponent<CanvasGroup>();
            grp.alpha = 1f;
            grp.blocksRaycasts = true;
        }
    }

    public void Close()
    {
        CanvasGroup grp = GetComponent<CanvasGroup>();
        grp.alpha = 0f;
        grp.blocksRaycasts = false;
    }

    public void OnClick_Return()
    {
        AudioManager.PlaySE("SE0010");

        Close();
        UIManager.ChangeUIMode(Common.DEFINE.UI_MODE.PAUSE_MENU);
    }
}
