/*
 * One mode-switch button of the gallery screen that disables itself and tints its text yellow
 * while its changeMode is the mode Gallery_Main currently shows. Update polls mainScript each
 * frame once IsEndInit is set and refreshes the button only when the mode changes. A click asks
 * mainScript to switch modes, and the new state shows on a later frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class GalleryModeChange : MonoBehaviour
{
    private AudioManager AudioManager;

    Common.DEFINE.GALLERY_MODE mainMode;
    readonly Color32 COLOR_ENABLE = new Color32(255, 255, 255, 255);
    readonly Color32 COLOR_DISABLE = new Color32(255, 255, 0, 255);

    [SerializeField]
    Gallery_Main mainScript = default;
    [SerializeField]
    Common.DEFINE.GALLERY_MODE changeMode = default;

    [SerializeField]
    Button button = default;
    [SerializeField]
    Text text = default;

    // Start is called before the first frame update
    void Start()
    {
        AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;

        // This can run before mainScript has finished initialising, so it compares against the
        // default value of mainMode.
        Update_Enable();
    }

    // Update is called once per frame
    void Update()
    {
        // メインスクリプト初期化が終わっているか
        if (!mainScript.IsEndInit)
        {
            return;
        }

        // モード更新
        if (mainMode != mainScript.Mode)
        {
            mainMode = mainScript.Mode;

            Update_Enable();
        }
    }

    void Update_Enable()
    {
        if(mainMode == changeMode)
        {
            text.color = COLOR_DISABLE;
            button.interactable = false;
        }
        else
        {
            text.color = COLOR_ENABLE;
            button.interactable = true;
        }
    }

    public void OnClick_ModeChange()
    {
        AudioManager.PlaySE("SE0000");

        mainScript.ModeChange(changeMode);
    }
}
