/*
 * Opens and closes the achievement screen by toggling this object's CanvasGroup and adding or
 * removing the view prefab under a parent object. Open adds a fresh prefab instance and sets
 * UIManager.IsOpenTopUI to false; Close destroys the parent's children and sets it back to true.
 * Start calls Close once, so the screen begins hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UI_AchieveView : MonoBehaviour
{
    private GameManager             GameManager;
    private UIManager               UIManager;
    private GameObject              achieveViewObj;
    [SerializeField]
    private GameObject              achieveViewParent;
    [SerializeField]
    private GameObject              achieveViewPrefab;

    // Start is called before the first frame update
    void Start()
    {
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;

        Close();//開くとUIMenuのスタートにプレハブが挿入されるので先に閉じておく
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Open()
    {
        //プレハブ挿入
        if (achieveViewParent == null || achieveViewPrefab == null)
        {
            return;
        }

        // Each Open adds a new instance; only Close removes them, so two Opens without a Close
        // leave two instances.
        achieveViewObj = Object.Instantiate(achieveViewPrefab, achieveViewParent.transform);

        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 1.0f;
        canvasGroup.blocksRaycasts = true;

        //実績画面を開いているということを更新
        UIManager.IsOpenTopUI = false;
    }

    public void Close()
    {
        if (achieveViewParent != null)
        {
            // Children are looked up by the parent's name; the check below skips the parent in
            // case it is in the returned array.
            GameObject[] obj = GameManager.GetChildrenObj(achieveViewParent.name);
            foreach (GameObject child in obj)
            {
                if (child == achieveViewParent)
                {
                    continue;
                }
                Destroy(child);
            }
        }

        {
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0.0f;
            canvasGroup.blocksRaycasts = false;

            //実績画面を閉じているということを更新
            UIManager.IsOpenTopUI = true;
        }
    }
}
