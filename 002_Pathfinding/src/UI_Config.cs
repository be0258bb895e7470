/*
 * Shows settings by instantiating the config prefab under this object and enabling the
 * CanvasGroup. Close disables the group, destroys every UI_ConfigPrefab child and, in the
 * "Game_Map" scene with a pause menu assigned, reopens that menu. Both update
 * UIManager.IsOpenConfig. Start calls Close once, so the menu opening also happens at startup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UI_Config : MonoBehaviour
{
    // カレント
    private UIManager UIManager;

    // 本体のプレファブ設定。
    [SerializeField]
    private GameObject m_ConfigPrefab;

    [SerializeField]
    private UI_PauseMenuTop m_PauseMenuTop;

    // Start is called before the first frame update
    void Start()
    {
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;

        Close();
    }

    // Update is called once per frame
    void Update()
    {
    }

    // 開くメソッド
    public void Open()
    {
        // プレファブをオープン。
        GameObject instance = (GameObject)Instantiate(m_ConfigPrefab, transform);
        // CanvasGroupオープン
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 1.0f;
        canvasGroup.blocksRaycasts = true;

        //設定画面を開いているということを更新
        UIManager.IsOpenConfig = true;

    }

    // 閉めるメソッド
    public void Close()
    {
        // CanvasGroupを閉じる。
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0.0f;
        canvasGroup.blocksRaycasts = false;

        // プレファブを閉じる
        UI_ConfigPrefab[] child = GetComponentsInChildren<UI_ConfigPrefab>();
        foreach(UI_ConfigPrefab elem in child)
        {
            Destroy(elem.gameObject);
        }
        //メニューオブジェクトを作っておく
        if (SceneManager.GetActiveScene().name == "Game_Map" && m_PauseMenuTop != null)
        {
            m_PauseMenuTop.Open();
        }

        //設定画面を閉じているということを更新
        UIManager.IsOpenConfig = false;
    }
}
