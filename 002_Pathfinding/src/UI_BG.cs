/*
 * Turns a click on this background element into closing the current UI. Pointer enter and exit
 * events keep m_IsOnPointer up to date. Each frame in the UI_MAIN step, Update checks for a left
 * or right click while the pointer is over the element and switches UIManager to UI_MODE.NONE.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_BG : MonoBehaviour , IPointerEnterHandler, IPointerExitHandler
{
    private UIManager UIManager;

    private GameManager GameManager;

    [SerializeField]
    private bool m_IsOnPointer;


    // Start is called before the first frame update
    void Start()
    {
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;

        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        //メインモードでなければ更新しない
        if(GameManager.GetGameStep() != Common.DEFINE.GAME_STEP.UI_MAIN)
        {
            // In any other game step, clicks here are ignored.
            return;
        }

        if (m_IsOnPointer)
        {
            Update_Input();
        }
    }

    private void Update_Input()
    {
        if (cInput.GetButtonDown("LeftClick") || cInput.GetButtonDown("RightClick"))
        {
            UIManager.ChangeUIMode(Common.DEFINE.UI_MODE.NONE);

            // Resets Unity's input axes and button states for the rest of the frame, so the same
            // click is not also read as fresh input by other scripts that use Unity Input.
            Input.ResetInputAxes();
        }
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        m_IsOnPointer = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        m_IsOnPointer = false;
    }

}
