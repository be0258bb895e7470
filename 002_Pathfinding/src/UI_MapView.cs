/*
 * Shows and hides a map view panel. Open spawns a copy of a prefab under a parent object and Close
 * destroys the parent's children, and each toggles the panel's CanvasGroup visibility and input.
 * Open sets the UI manager's IsOpenTopUI to false and Close sets it back to true, so the flag is
 * false while the view is shown. Start calls Close, so the panel begins hidden and unclickable.
 */
using UnityEngine;

/// <summary>
/// マップビュー
/// </summary>
public class UI_MapView : MonoBehaviour
{
    //-------------------------------------------------------- 
    // 宣言
    //--------------------------------------------------------
    /// <summary> ゲームマネージャー </summary>
    private GameManager GameManager = null;
    /// <summary> UIマネージャー </summary>
    private UIManager UIManager = null;

    /// <summary> マップビューのオブジェクト </summary>
    private GameObject m_MapViewObj = null;

    /// <summary> マップビューの親 </summary>
    [SerializeField]
    private GameObject m_MapViewParent = null;
    /// <summary> マップビューのプレハブ </summary>
    [SerializeField]
    private GameObject m_MapViewPrefab = null;

    //--------------------------------------------------------
    // メソッド
    //--------------------------------------------------------
    /// <summary>
    /// 開始
    /// </summary>
    void Start()
    {
        // 各マネージャの取得
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;

        // 閉じる
        Close();
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
    }

    /// <summary>
    /// マップビューを開く
    /// </summary>
    public void Open()
    {
        // INSPECTORにマップビュー親が登録されていれば
        if (m_MapViewParent == null || m_MapViewPrefab == null)
        {
            // Without both references assigned, nothing is spawned, the panel stays hidden and
            // IsOpenTopUI keeps its value.
            return;
        }

        // マップビュー生成
        m_MapViewObj = Instantiate(m_MapViewPrefab, m_MapViewParent.transform);

        // キャンバスグループの取得
        CanvasGroup cg = GetComponent<CanvasGroup>();
        // Alpha 1 shows the panel, and blocksRaycasts lets it receive pointer input; Close
        // reverses both.
        cg.alpha = 1.0f;
        cg.blocksRaycasts = true;

        // 他のUIを開けない
        UIManager.IsOpenTopUI = false;
    }

    /// <summary>
    /// マップビューを閉じる
    /// </summary>
    public void Close()
    {
        // INSPECTORにマップビュー親が登録されていれば
        if (m_MapViewParent != null)
        {
            // マップビュー親の子を全て削除
            GameObject[] parent_children_obj = GameManager.GetChildrenObj(m_MapViewParent.name);
            // The children are looked up through the game manager by the parent's name, and the
            // check below keeps the parent out of the destroy loop if it appears in that result.
            foreach (GameObject child in parent_children_obj)
            {
                // 親はスキップ
                if (child == m_MapViewParent)
                {
                    continue;
                }

                // 削除
                Destroy(child);
            }
        }

        // キャンバスグループの取得
        CanvasGroup cg = GetComponent<CanvasGroup>();
        // These run even when no parent is assigned, so Start always leaves the panel hidden and
        // IsOpenTopUI true.
        cg.alpha = 0.0f;
        cg.blocksRaycasts = false;

        // 他のUIを開ける
        UIManager.IsOpenTopUI = true;
    }
}
