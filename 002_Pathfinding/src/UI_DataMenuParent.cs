using UnityEngine;

/// <summary>
/// データメニュー画面
/// </summary>
public class UI_DataMenuParent : MonoBehaviour
{
    /// <summary>
    /// 作ったPrefab
    /// </summary>
    private GameObject m_DataMenuObj;

    /// <summary>
    /// データメニュー作成用のPrefab
    /// </summary>
    [SerializeField] private GameObject m_DataMenuPrefab = default;

    // Start is called before the first frame update
    void Start()
    {
        // シーン開始時に残ってる場合がもしあったら削除する
        var script = GetComponentInChildren<UI_DataMenuPrefab>();
        // Clears a menu left under this object from a previous run so that Open never stacks two
        // menus.
        if (script != null)
        {
            Destroy(script.gameObject);
        }

        Close();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 開く
    /// </summary>
    /// <param name="mode">保存か読み込みか</param>
    public void Open(Common.DEFINE.DATAMENU_MODE mode)
    {
        CreatePrefab(mode);

        var cg = GetComponent<CanvasGroup>();
        cg.alpha = 1;
        cg.blocksRaycasts = true;
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public void Close()
    {
        var cg = GetComponent<CanvasGroup>();
        cg.alpha = 0;
        cg.blocksRaycasts = false;

        DestroyPrefab();
    }

    /// <summary>
    /// Prefab生成
    /// </summary>
    private void CreatePrefab(Common.DEFINE.DATAMENU_MODE mode)
    {
        // Opening while already open keeps the existing menu and ignores the new mode.
        if (m_DataMenuObj == null)
        {
            m_DataMenuObj = Instantiate(m_DataMenuPrefab, transform);
            m_DataMenuObj.SetActive(true);

            var script = m_DataMenuObj.GetComponent<UI_DataMenuPrefab>();
            script.SetData(this, mode);
        }
    }

    /// <summary>
    /// Prefab削除
    /// </summary>
    private void DestroyPrefab()
    {
        if (m_DataMenuObj != null)
        {
            // Destroy is deferred to the end of the frame, so the field is cleared at once and
            // the next Open, even in the same frame, builds a new menu.
            Destroy(m_DataMenuObj.gameObject);
            m_DataMenuObj = null;
        }
    }
}
