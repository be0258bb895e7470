/*
 * Shared tooltip panel that other UI opens with a text, a local position and a width. Open puts
 * the text in, sets the text rect's width to the given value and the panel's width to 4 more,
 * makes the panel visible and clickable, and moves it. Close only hides it and stops raycasts, and
 * Start calls Close so the panel begins hidden.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///  操作説明
/// </summary>
public class UI_OperationDescription : MonoBehaviour
{
    //---------------------------------------------------------
    // 宣言
    //---------------------------------------------------------
    /// <summary>  テキスト </summary>
    [SerializeField] private Text description = null;
    /// <summary>  キャンバスグループ </summary>
    [SerializeField] private CanvasGroup canvasGroup = null;

    //---------------------------------------------------------
    // メソッド
    //---------------------------------------------------------
    /// <summary>
    /// 開始
    /// </summary>
    void Start()
    {
        Close();
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
    }

    /// <summary>
    /// 開く
    /// </summary>
    public void Open(string str, Vector2 pos, float descriptionWidth)
    {
        description.text = str;
        // Only the width is overwritten; the existing height of each rect is kept.
        Vector2 v = description.GetComponent<RectTransform>().sizeDelta;
        v.x = descriptionWidth;
        description.GetComponent<RectTransform>().sizeDelta = v;

        v = GetComponent<RectTransform>().sizeDelta;
        // For a width of 228 the panel becomes 232 wide, which leaves a 4-unit margin around the
        // text.
        v.x = descriptionWidth + 4f;
        GetComponent<RectTransform>().sizeDelta = v;

        canvasGroup.alpha = 1.0f;
        canvasGroup.blocksRaycasts = true;
        // The position is applied as a local position, so it is relative to the panel's parent.
        transform.localPosition = pos;
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public void Close()
    {
        // The text and size are kept while hidden; the next Open overwrites them.
        canvasGroup.alpha = 0.0f;
        canvasGroup.blocksRaycasts = false;
    }
}
