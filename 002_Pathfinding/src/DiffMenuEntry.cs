/*
 * Greys out and locks a difficulty-select button until the required difficulties are recorded as
 * cleared in GameManager. SetData reads the GameManager reference that Start fetches, so it only
 * works after this entry's Start has run. DiffMenuParent.Open calls SetData on every active entry
 * each time the menu opens, so the lock state is re-evaluated on each opening.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiffMenuEntry : MonoBehaviour
{
    private GameManager GameManager;

    [SerializeField]
    Common.DEFINE.GAME_DIFF diff;

    [SerializeField]
    private Text titleTxt;
    [SerializeField]
    private Text descriptionTxt;
    [SerializeField]
    private Image image;
    [SerializeField]
    private Button button;

    private readonly Color32 COLOR_ENABLE = new Color32(0xFF, 0xFF, 0xFF, 0xFF);
    private readonly Color32 COLOR_DISABLE = new Color32(0x80, 0x80, 0x80, 0x80);

    void Start()
    {
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
    }

    void Update()
    {

    }

    public void SetData()
    {
        // Difficulties without a case below, such as EASY and NORMAL, keep this true and are
        // always selectable.
        bool enable = true;

        switch (diff)
        {
            case Common.DEFINE.GAME_DIFF.NIGHTMARE:
                {
                    // NIGHTMARE unlocks if either the first or the second cleared flag is set. For
                    // example, flags {false, true, ...} leave it enabled.
                    if (!GameManager.ClearedGameDiff[0] &&
                        !GameManager.ClearedGameDiff[1])
                    {
                        enable = false;
                    }
                    break;
                }
            case Common.DEFINE.GAME_DIFF.HELL:
                {
                    // HELL depends only on the third cleared flag.
                    if (!GameManager.ClearedGameDiff[2])
                    {
                        enable = false;
                    }
                    break;
                }
        }

        if (enable)
        {
            titleTxt.color = COLOR_ENABLE;
            descriptionTxt.color = COLOR_ENABLE;
            image.color = COLOR_ENABLE;
            button.interactable = true;
        }
        else
        {
            titleTxt.color = COLOR_DISABLE;
            descriptionTxt.color = COLOR_DISABLE;
            // The image is set to solid black instead of COLOR_DISABLE, so a locked entry's
            // picture is hidden rather than dimmed.
            image.color = Color.black;
            button.interactable = false;
        }
    }
}
