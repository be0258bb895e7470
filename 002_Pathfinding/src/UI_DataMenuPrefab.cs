/*
 * Builds the save/load menu. UI_DataMenuParent instantiates it and calls SetData, which fetches
 * the managers, clones twelve slot entries from a template and sets the title for SAVE or LOAD.
 * Entries call Open_Dialog with a dialog mode and slot index, and the dialog remembers both.
 * OnClick_Dialog_OK acts on them in one of three ways: restart from a save, delete it and rebuild
 * the slots, or pick the slot for a new game and open the difficulty menu. Closing goes through
 * the parent, which destroys this object.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// データメニュー画面
/// </summary>
public class UI_DataMenuPrefab : MonoBehaviour
{
   [SerializeField] private Text m_TitleTxt = default;
   [SerializeField] private GameObject m_EntryBaseObj = default;
   [SerializeField] private GameObject m_EntryParentObj = default;

   [SerializeField] private Text m_DialogTxt = default;
   [SerializeField] private CanvasGroup m_DialogCanvasGrp = default;

    private UIManager UIManager;
    private GameManager GameManager;
    private AudioManager AudioManager;

    /// <summary>
    /// Kept so a delete can rebuild the entries in the same mode.
    /// </summary>
    private Common.DEFINE.DATAMENU_MODE m_Mode;

    /// <summary>
    /// ダイアログのメッセージによって
    /// OK時の処理を変えるために使う
    /// </summary>
    private Common.DEFINE.UI_DIALOG_MODE m_DialogMode;

    /// <summary>
    /// OK時にデータをセーブするためにインデックス番号をもっておく
    /// </summary>
    private int m_SelectIndex = -1;

    /// <summary>
    /// 親のスクリプト
    /// </summary>
    private UI_DataMenuParent m_Parent;

    /// <summary>
    /// 遷移用のスクリプト
    /// </summary>
    private Title_Main m_TitleMain;

    // Start is called before the first frame update
    void Start()
    {
        // The template is only a clone source and is hidden here. This Start runs after SetData,
        // so the entries cloned there were copied before this line.
        m_EntryBaseObj.SetActive(false);

        Close_Dialog();

        // Requires an object tagged SceneScript_Main carrying Title_Main, whose DiffMenuParent the
        // OK handler opens.
        m_TitleMain = GameObject.FindGameObjectWithTag("SceneScript_Main").GetComponent<Title_Main>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 表題と入るべきデータを生成
    /// </summary>
    /// <param name="mode">保存か読み込みかのモード</param>
    /// <param name="parent">親のスクリプト</param>
    public void SetData(UI_DataMenuParent parent, Common.DEFINE.DATAMENU_MODE mode)
    {
        // The parent calls SetData right after Instantiate, before Start, so the managers are
        // fetched here rather than in Start.
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;

        CreateEntrys(mode);

        switch (mode)
        {
            case Common.DEFINE.DATAMENU_MODE.SAVE:
                m_TitleTxt.text = UIManager.GetUIText(340,
                        Common.DEFINE.LANG_SETTING.NONE);
                break;
            case Common.DEFINE.DATAMENU_MODE.LOAD:
                m_TitleTxt.text = UIManager.GetUIText(330,
                        Common.DEFINE.LANG_SETTING.NONE);
                break;
        }

        m_Mode = mode;
        m_Parent = parent;
    }

    /// <summary>
    /// Entry(データメニューの一つ)を作る
    /// </summary>
    /// <param name="mode">保存か読み込みかのモード</param>
    public void CreateEntrys(Common.DEFINE.DATAMENU_MODE mode)
    {
        // Twelve slots with indices 0 to 11. Each entry's SetData runs as a coroutine owned by
        // this component, so destroying this object also stops any that are still waiting.
        int count = 12;

        for (int i = 0; i < count; ++i)
        {
            var obj = Instantiate(m_EntryBaseObj, m_EntryParentObj.transform);
            obj.SetActive(true);

            var script = obj.GetComponent<UI_DataMenuEntry>();
            StartCoroutine(script.SetData(i, mode));
        }
    }

    public void DestroyEntrys()
    {
        // Without includeInactive, GetComponentsInChildren returns only active entries. Destroy
        // takes effect at the end of the frame.
        var scripts = m_EntryParentObj.GetComponentsInChildren<UI_DataMenuEntry>();

        foreach (var script in scripts)
        {
            Destroy(script.gameObject);
        }
    }

    /// <summary>
    /// 戻るボタン押した時
    /// </summary>
    public void OnClick_Return()
    {
        AudioManager.PlaySE("SE0000", 0f);

        if (m_Parent != null)
        {
            m_Parent.Close();
        }
    }

    /// <summary>
    /// ダイアログを開く
    /// </summary>
    public void Open_Dialog(Common.DEFINE.UI_DIALOG_MODE mode, int index)
    {
        switch (mode)
        {
            case Common.DEFINE.UI_DIALOG_MODE.RENEWGAME_DATA:
                m_DialogTxt.text = UIManager.GetUIText(370,
                                    Common.DEFINE.LANG_SETTING.NONE);
                break;
            case Common.DEFINE.UI_DIALOG_MODE.DELETE_DATA:
                m_DialogTxt.text = UIManager.GetUIText(371,
                                    Common.DEFINE.LANG_SETTING.NONE);
                break;
            case Common.DEFINE.UI_DIALOG_MODE.SELECT_NEWGAME_DATA:
                int viewNumer = index + 1;  // 0番始まりだが1番始まりで表示する

                // JP and ZH_CN put text 331 and the 1-based slot number before text 390, and EN
                // shows text 390 alone. Example: index 4 is shown as slot 5.
                switch (SingletonMonoBehaviour<ConfigManager>.Instance.Language)
                {
                    case Common.DEFINE.LANG_SETTING.JP:
                        m_DialogTxt.text = UIManager.GetUIText(331,
                                Common.DEFINE.LANG_SETTING.NONE) + " " + viewNumer;
                        m_DialogTxt.text += UIManager.GetUIText(390,
                                        Common.DEFINE.LANG_SETTING.NONE);
                        break;
                    case Common.DEFINE.LANG_SETTING.EN:
                        m_DialogTxt.text =
                            UIManager.GetUIText(390,
                                        Common.DEFINE.LANG_SETTING.NONE);
                        break;
                    case Common.DEFINE.LANG_SETTING.ZH_CN:
                        m_DialogTxt.text = UIManager.GetUIText(331,
                                Common.DEFINE.LANG_SETTING.NONE) + " " + viewNumer;
                        m_DialogTxt.text += UIManager.GetUIText(390,
                                        Common.DEFINE.LANG_SETTING.NONE);
                        break;
                }
                break;
        }

        // Stored so OnClick_Dialog_OK knows which action to take and on which slot; m_SelectIndex
        // is -1 until the first dialog opens.
        m_DialogMode = mode;
        m_SelectIndex = index;

        m_DialogCanvasGrp.alpha = 1;
        m_DialogCanvasGrp.blocksRaycasts = true;
    }

    /// <summary>
    /// ダイアログを閉じる
    /// </summary>
    public void Close_Dialog()
    {
        m_DialogCanvasGrp.alpha = 0;
        m_DialogCanvasGrp.blocksRaycasts = false;
    }

    /// <summary>
    /// ダイアログボタン押した時
    /// </summary>
    public void OnClick_Dialog_OK()
    {
        AudioManager.PlaySE("SE0000", 0f);

        // ダイアログの種類によって処理
        switch (m_DialogMode)
        {
            case Common.DEFINE.UI_DIALOG_MODE.RENEWGAME_DATA:
                // 再スタートした時の各必要な処理
                GameManager.ExecLoad(m_SelectIndex);

                // 再スタート(2週目のスタート)はニューゲーム扱い
                GameManager.SetReNewGameData();

                // Opened with LOAD, unlike the SAVE used when a slot is chosen for a new game.
                m_TitleMain.DiffMenuParent.Open(Common.DEFINE.DATAMENU_MODE.LOAD);

                if (m_Parent != null)
                {
                    m_Parent.Close();
                }
                break;
            case Common.DEFINE.UI_DIALOG_MODE.DELETE_DATA:
                // The list is rebuilt at once: the old entries are destroyed at frame end, and
                // twelve new ones read the save state after the delete.
                GameManager.DeleteSaveData(m_SelectIndex);

                DestroyEntrys();
                CreateEntrys(m_Mode);
                break;
            case Common.DEFINE.UI_DIALOG_MODE.SELECT_NEWGAME_DATA:
                // Only the chosen slot is recorded on GameManager here; no data is written yet.
                GameManager.SaveDataIndex = m_SelectIndex;

                // データ保存はしないで難易度選択画面を開く
                m_TitleMain.DiffMenuParent.Open(Common.DEFINE.DATAMENU_MODE.SAVE);
                if (m_Parent != null)
                {
                    m_Parent.Close();
                }
                break;
        }
        // Still runs after m_Parent.Close, because that destroy is deferred to the end of the
        // frame and this object is still valid.
        Close_Dialog();
    }

    /// <summary>
    /// ダイアログキャンセルボタン押した時
    /// </summary>
    public void OnClick_Dialog_Cancel()
    {
        AudioManager.PlaySE("SE0000", 0f);

        Close_Dialog();
    }
}
