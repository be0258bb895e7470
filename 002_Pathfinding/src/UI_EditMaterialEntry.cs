/*
 * Shows one material-conversion row: a target rarity, the lower rarity it is made from, how many
 * of that lower material are held against the fixed cost of 5, and a button that is enabled only
 * when at least 5 are held. A parent instantiates the row and runs the SetData coroutine, which
 * hides the row, waits until Start has cached the managers, fills icons, title and colours, and
 * then shows it again. Update polls the held count of the cost rarity each frame and reruns
 * SetData when it changes, so the row redraws after OnClick spends 5 of the lower material and
 * adds 1 of the target rarity.
 */
using static Common.DEFINE;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UI_EditMaterialEntry : MonoBehaviour
{
    private GameManager GameManager;
    private UIManager UIManager;
    private AudioManager AudioManager;

    /// <summary>
    /// Raised at the end of Start; SetData waits on it so it never touches the managers before they
    /// are cached.
    /// </summary>
    private bool m_IsEndInit;                        // 初期化完了フラグ
    /// <summary>
    /// Every exit from SetData after this is set clears it again, so a finished or aborted run
    /// never leaves the row locked.
    /// </summary>
    private bool m_IsRunningSetData;                // SetData実行中か
    /// <summary>
    /// The shown rarity and the rarity charged for it are stored only at the end of a complete
    /// SetData run; Update and OnClick read them.
    /// </summary>
    private ITEM_RARITY m_Rarity;
    private ITEM_RARITY m_CostRarity;
    /// <summary>
    /// Last seen held count of m_CostRarity; only Update refreshes it, and SetData prints it in the
    /// cost text.
    /// </summary>
    private int m_MaterialValue;

    [SerializeField] private Text m_Title;        // タイトル
    [SerializeField] private Text m_NeedCrystals;      // 必要数
    [SerializeField] private Text m_CostTxt;          // 必要素材の個数テキスト
    [SerializeField] private Image[] m_Icon;            // 強化するタイプのアイコン
    [SerializeField] private Image[] m_CostIcon;        // 素材アイコン
    [SerializeField] private Button m_Button;          // ボタン

    /// <summary>
    /// White for an affordable row, grey when it cannot be afforded, and a reddish tint on the cost
    /// text when material is short.
    /// </summary>
    private readonly Color32 COLOR_ENABLE = new Color32(255, 255, 255, 255);
    private readonly Color32 COLOR_DISABLE = new Color32(128, 128, 128, 255);
    private readonly Color32 COLOR_NOT_ENOUGH_MATERIAL = new Color32(255, 128, 128, 255); // クリスタル不足

    /// <summary>
    /// SetData can be started right after Instantiate, before Start runs, so it stays in its wait
    /// loop until m_IsEndInit is raised here.
    /// </summary>
    void Start()
    {
        // 流用変数や関数を使用したりするための定義
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;

        m_IsEndInit = true;
    }

    void Update()
    {
        // mixクリスタルの所持数が変わった際に呼ぶ
        if (m_MaterialValue != GameManager.GetEditAffixMaterial(m_CostRarity))
        {
            // The new count is stored before SetData starts, so each change triggers one redraw.
            m_MaterialValue = GameManager.GetEditAffixMaterial(m_CostRarity);
            StartCoroutine(SetData(m_Rarity));
        }
    }

    /// <summary>
    /// The only yield is the wait for Start, so once initialised the whole body runs within the
    /// frame it was started in.
    /// </summary>
    public IEnumerator SetData(ITEM_RARITY rarity)
    {
        // 非表示にしておく
        CanvasGroup cg = GetComponent<CanvasGroup>();
        // Only the end of a full run restores alpha and raycasts, so the row stays hidden and
        // unclickable after any early exit.
        cg.alpha = 0;
        cg.blocksRaycasts = false;

        // 最初のInitを待つ
        while (!m_IsEndInit)
            yield return null;

        // この関数が起動中なら二重起動しないように外に出す
        if (m_IsRunningSetData == true)
        {
            yield break;
        }

        m_IsRunningSetData = true;

        // そもそもrarityの指定がおかしいもの
        if ((int)rarity < 1)
        {
            m_IsRunningSetData = false;
            yield break;
        }

        // 素材の必要素材テーブル
        ITEM_RARITY costRarity = ITEM_RARITY.COMMON;
        // Each rarity is made from the one below it: MAGIC from COMMON, EPIC from MAGIC, and both
        // LEGEND and SET from EPIC; any other value keeps COMMON.
        switch (rarity)
        {
            case ITEM_RARITY.MAGIC:
                costRarity = ITEM_RARITY.COMMON;
                break;
            case ITEM_RARITY.EPIC:
                costRarity = ITEM_RARITY.MAGIC;
                break;
            case ITEM_RARITY.LEGEND:
            case ITEM_RARITY.SET:
                costRarity = ITEM_RARITY.EPIC;
                break;
        }

        // 各アイテムの部品が存在しない場合は中止
        if (m_Icon[(int)rarity] == null)
        {
            m_IsRunningSetData = false;
            yield break;
        }
        // Rarity values index straight into the icon arrays, so each array needs a non-null slot
        // at every value drawn, or the draw stops here.
        if (m_CostIcon[(int)costRarity] == null)
        {
            m_IsRunningSetData = false;
            yield break;
        }

        // Icon
        for (int i = 0; i < m_Icon.Length; i++)
        {
            if (m_Icon[i] == null)
                continue;

            // 全てのアイコンを消す
            m_Icon[i].enabled = false;
        }
        // 自分のアイコンを表示する
        m_Icon[(int)rarity].enabled = true;

        // Title
        switch (rarity)
        {
            case ITEM_RARITY.MAGIC:
                m_Title.text = UIManager.GetUIText(267);
                break;
            case ITEM_RARITY.EPIC:
                m_Title.text = UIManager.GetUIText(268);
                break;
            case ITEM_RARITY.LEGEND:
                m_Title.text = UIManager.GetUIText(269);
                break;
        }

        // 素材アイコン
        for (int i = 0; i < m_CostIcon.Length; i++)
        {
            if (m_CostIcon[i] == null)
                continue;

            // 全てのアイコンを消す
            m_CostIcon[i].enabled = false;
        }
        // 必要素材のアイコンを表示する
        m_CostIcon[(int)costRarity].enabled = true;

        // 必要クリスタルテキスト
        m_CostTxt.text = 5 + " / " + m_MaterialValue;

        // The cost is fixed at 5, the same amount OnClick spends; for example, 3 held shows "5 /
        // 3", greys the row and disables the button.
        if (m_MaterialValue >= 5)
        {
            m_Button.interactable = true;
            m_Title.color = COLOR_ENABLE;
            m_NeedCrystals.color = COLOR_ENABLE;
            m_CostTxt.color = COLOR_ENABLE;
            m_Icon[(int)rarity].color = COLOR_ENABLE;
            m_CostIcon[(int)costRarity].color = COLOR_ENABLE;
        }
        else
        {
            m_Button.interactable = false;
            m_Title.color = COLOR_DISABLE;
            m_NeedCrystals.color = COLOR_DISABLE;
            m_CostTxt.color = COLOR_NOT_ENOUGH_MATERIAL;
            m_Icon[(int)rarity].color = COLOR_DISABLE;
            m_CostIcon[(int)costRarity].color = COLOR_DISABLE;
        }

        // Stored only after a complete draw, so Update and OnClick keep using the last rarity that
        // drew successfully.
        m_Rarity = rarity;
        m_CostRarity = costRarity;

        // 表示にしておく
        cg.alpha = 1;
        cg.blocksRaycasts = true;

        m_IsRunningSetData = false;
    }

    /// <summary>
    /// Spends 5 of the cost rarity and adds 1 of the shown rarity; the next Update sees the new
    /// count and redraws. Affordability is enforced only through the button's interactable state
    /// set in SetData.
    /// </summary>
    public void OnClick()
    {
        GameManager.AddEditAffixMaterial(m_CostRarity, -5);
        GameManager.AddEditAffixMaterial(m_Rarity, 1); // 量が１増えます
        AudioManager.PlaySE("SE0071", 0);
    }
}
