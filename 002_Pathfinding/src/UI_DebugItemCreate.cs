/*
 * A debug panel that shows itself by making its CanvasGroup visible and raycast-blocking, and adds
 * a fresh item-creation form on each Open. Close hides the panel and destroys every form under it,
 * so forms do not pile up across opens.
 */
using UnityEngine;

public class UI_DebugItemCreate : MonoBehaviour
{
    [SerializeField]
    GameObject m_PrefabObj = default;

    /// <summary>
    /// 起動時処理
    /// </summary>
    void Start()
    {
        // Hides the panel at start, which also clears any forms already placed under it.
        Close();
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    void Update()
    {
    }

    /// <summary>
    /// メニューを開く
    /// </summary>
    public void Open()
    {
        // CanvasGroup取得
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();

        // Group表示
        canvasGroup.alpha = 1.0f;
        canvasGroup.blocksRaycasts = true;

        // アイテム項目追加
        Instantiate(m_PrefabObj, transform);
    }

    /// <summary>
    /// メニューを閉じる
    /// </summary>
    public void Close()
    {
        // CanvasGroup取得
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();

        // Group非表示
        canvasGroup.alpha = 0.0f;
        canvasGroup.blocksRaycasts = false;

        // アイテム項目を削除する
        UI_DebugItemCreatePrefab[] itemCreate = GetComponentsInChildren<UI_DebugItemCreatePrefab>();
        foreach (var item in itemCreate)
        {
            Destroy(item.gameObject);
        }
    }
}
