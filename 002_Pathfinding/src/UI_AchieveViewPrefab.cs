/*
 * Fills the achievement screen when this prefab starts. It creates one entry per row in the first
 * sheet of the achievement data, plus a block of play statistics. Entries are cloned from a
 * template object, activated and given their row id, after which the template is hidden. Each
 * statistic is a UI text looked up by numeric id followed by a value from
 * GameManager.PlayingState. Nothing is refreshed after Start, so the figures are a snapshot taken
 * when the screen is created.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_AchieveViewPrefab : MonoBehaviour
{
    private ParamManager    ParamManager;
    private ConfigManager   ConfigManager;
    private GameManager     GameManager;
    private UIManager       UIManager;
    //実績表示場所
    [SerializeField]
    private GameObject      entryBase;
    [SerializeField]
    private GameObject      entryParent;
    //プレイデータ表示場所
    //開放率
    [SerializeField]
    private Text            UnlockedCount;
    [SerializeField]
    private Text            MoveDistance;
    [SerializeField]
    private Text            KillEnemyCount;
    [SerializeField]
    private Text            KillEliteCount;
    [SerializeField]
    private Text            GameOverCount;
    [SerializeField]
    private Text            ItemDropCount;
    [SerializeField]
    private Text            LegendaryDropCount;
    [SerializeField]
    private Text            EditAffixCount;
    [SerializeField]
    private Text            ConversionCount;
    [SerializeField]
    private Text            TotalMoney;
    [SerializeField]
    private Text            TotalExp;
    [SerializeField]
    private Text            TotalDamage;
    [SerializeField]
    private Text            TotalTakeDamage;

    

    // Start is called before the first frame update
    void Start()
    {
        ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;
        ConfigManager = SingletonMonoBehaviour<ConfigManager>.Instance;
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;

        //データ取得
        Data_Achievement dataAchieve = ParamManager.GetAchievementData();

        //エントリーを作る
        foreach (Data_Achievement.Param row in dataAchieve.sheets[0].list)
        {
            //エントリーを作ったら値を渡す
            GameObject instance = Instantiate(entryBase, entryParent.transform);
            // A clone takes the template's active state, so it is activated explicitly; the
            // template itself is hidden only after the loop.
            instance.SetActive(true);

            AchieveEntryBase script = instance.GetComponent<AchieveEntryBase>();
            // Only the row id is handed to the entry.
            script.SetData(row.id);
        }

        //プレハブを隠す
        entryBase.SetActive(false);

        //プレーデータUI
        {
            //開放率
            UnlockedCount.text = UIManager.GetUIText(3410);
            // The line reads label, unlocked count, " / ", total row count; with 12 unlocked out
            // of 40 rows it ends in "12 / 40".
            UnlockedCount.text += GameManager.CountUnlockedAchieve();
            UnlockedCount.text += " / ";
            UnlockedCount.text += dataAchieve.sheets[0].list.Count;

            //移動距離
            float moveDist = GameManager.PlayingState.moveDistance;
            //切り捨て
            moveDist = Mathf.Floor(moveDist * 100.0f);
            // Truncates to two decimals rather than rounding: 123.456 becomes 12345.6, floors to
            // 12345, then divides back to 123.45.
            moveDist /= 100.0f;
            MoveDistance.text = UIManager.GetUIText(3420);
            MoveDistance.text += moveDist;
            // The distance sits between two UI texts, id 3420 before it and 3421 after it.
            MoveDistance.text += UIManager.GetUIText(3421);
            //敵討伐数
            KillEnemyCount.text = UIManager.GetUIText(3422);
            // The following rows use the same pattern: a label from its own text id (3422 to 3432
            // in turn), then the counter appended with its default string form and no rounding.
            KillEnemyCount.text += GameManager.PlayingState.killEnemyCount;
            //エリート討伐数
            KillEliteCount.text = UIManager.GetUIText(3423);
            KillEliteCount.text += GameManager.PlayingState.killEliteCount;
            //ゲームオーバー回数
            GameOverCount.text = UIManager.GetUIText(3424);
            GameOverCount.text += GameManager.PlayingState.gameOverCount;
            //アイテムドロップ数
            ItemDropCount.text = UIManager.GetUIText(3425);
            ItemDropCount.text += GameManager.PlayingState.itemDropCount;
            //伝説装備ドロップ数
            LegendaryDropCount.text = UIManager.GetUIText(3426);
            LegendaryDropCount.text += GameManager.PlayingState.legendaryDropCount;
            //アイテム付け替え回数
            EditAffixCount.text = UIManager.GetUIText(3427);
            EditAffixCount.text += GameManager.PlayingState.editAffixCount;
            //変性回数
            ConversionCount.text = UIManager.GetUIText(3428);
            ConversionCount.text += GameManager.PlayingState.conversionCount;
            //獲得資金
            TotalMoney.text = UIManager.GetUIText(3429);
            TotalMoney.text += GameManager.PlayingState.totalMoney;
            //総獲得経験値
            TotalExp.text = UIManager.GetUIText(3430);
            TotalExp.text += GameManager.PlayingState.totalExp;
            //総与ダメージ
            TotalDamage.text = UIManager.GetUIText(3431);
            TotalDamage.text += GameManager.PlayingState.totalDamage;
            //総被ダメージ
            TotalTakeDamage.text = UIManager.GetUIText(3432);
            // Values are appended once here; if the play data changes while this screen stays
            // open, the texts keep the old numbers.
            TotalTakeDamage.text += GameManager.PlayingState.totalTakeDamage;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
} 
