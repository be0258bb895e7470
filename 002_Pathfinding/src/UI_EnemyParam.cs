/*
 * Shows the name, traits and HP bar of the enemy that UIManager marks for viewing, and hides the
 * panel when there is none. Update reads that enemy every frame, setting the panel's alpha to 1 or
 * 0, and calls Update_Param, which fills the name, trait list and HP bar from the enemy's state
 * through CharacterManager.
 */
using Common;
using static Common.DEFINE;
using UnityEngine;
using UnityEngine.UI;

public class UI_EnemyParam : MonoBehaviour
{
    private UIManager UIManager;
    private CharacterManager CharacterManager;
    private MapCharacter m_Enemy;
    private MapCharacter m_OldEnemy;

    [SerializeField] private CanvasGroup CanvasGroup;          // キャンパスグループ

    [SerializeField] private Text EnemyName;          // 敵の名前
    [SerializeField] private Text EnemyAbility;       // 敵の能力
    [SerializeField] private Image HPFill;

    void Start()
    {
        // 流用変数や関数を使用したりするための定義
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;

        // Starting closed keeps the panel invisible until an enemy is set; Open and Close change
        // only alpha and leave raycast settings as they are.
        Close();
    }

    void Update()
    {
        m_Enemy = UIManager.ViewParamEnemy;
        if (m_Enemy != null)
        {
            Open();
            Update_Param();
        }
        else
        {
            Close();
        }
    }

    private void Open()
    {
        CanvasGroup.alpha = 1;
    }

    private void Close()
    {
        CanvasGroup.alpha = 0;
    }

    private void Update_Param()
    {
        float hp = m_Enemy.LocalState.nowHP;
        float hpMax = CharacterManager.GetCharParam_MaxHP(m_Enemy.LocalState);

        // 前のデータがあった場合
        if (m_OldEnemy != null)
        {
            float oldHp = m_OldEnemy.LocalState.nowHP;
            float oldHpMax = CharacterManager.GetCharParam_MaxHP(m_OldEnemy.LocalState);

            // ステータスに変更がない場合
            if (hp == oldHp && hpMax == oldHpMax)
            {
                return;
            }
        }

        CharacterState charState = m_Enemy.LocalState;
        EnemyName.text = CharacterManager.GetCharName(charState);

        // The name tint comes from the MapCharacter's CharSubType, while the trait line below
        // switches on charSubType from its state.
        if(m_Enemy.CharSubType == MAPCHAR_SUBTYPE.ELITE)
            EnemyName.color = new Color32(255, 255, 64, 255);
        else
            EnemyName.color = new Color32(255, 255, 255, 255);

        // The text is rebuilt from empty: one line for ELITE or MINION, then each elite property
        // name followed by two spaces.
        EnemyAbility.text = string.Empty;
        switch (charState.charSubType)
        {
            case MAPCHAR_SUBTYPE.ELITE:
                EnemyAbility.text += UIManager.GetUIText(120) + "\n";
                break;

            case MAPCHAR_SUBTYPE.MINION:
                EnemyAbility.text += UIManager.GetUIText(121) + "\n";
                break;
        }
        for(int i = 0; i < charState.elitePropertyList.Count; i++)
        {
            int elitePropertyID = charState.elitePropertyList[i];
            EnemyAbility.text += CharacterManager.GetElitePropertyName(elitePropertyID) + "  ";
        }

        // The fill is HP over max HP; for example, 30 of 120 gives 0.25.
        HPFill.fillAmount = hp / hpMax;
    }
}
