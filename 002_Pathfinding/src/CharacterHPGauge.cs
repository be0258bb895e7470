/*
 * Sizes, places and fills an HP bar for its parent map character. Update waits until the character
 * reports its image as loaded, then calls SetGauge each frame until that succeeds. SetGauge takes
 * the bar width from the sprite's world width and the bar height from the character's shadow
 * position parameter. After that, Update_Gauge writes the HP ratio only when current or max HP has
 * changed. Hidden and Display change only alpha, so the fill keeps updating while the bar is
 * invisible.
 */
using UnityEngine;
using UnityEngine.UI;
using static Common.DEFINE;
using Common;

public class CharacterHPGauge : MonoBehaviour
{
    private CharacterManager CharacterManager = null;
    private GameManager GameManager = null;
    private ParamManager ParamManager = null;

    //--------------------------------
    [SerializeField]
    private CanvasScaler CanvasScaler = null;
    [SerializeField]
    private MapCharacter MapCharacter = null;   //本体（親）
    [SerializeField]
    private Image BG = null;
    [SerializeField]
    private Image Fill = null;

    //--------------------------------
    private bool m_IsEndSet = false;
    /// <summary>
    /// These cached values are compared against each frame; they start at 0 and 1 before the first
    /// comparison.
    /// </summary>
    private float m_NowHP = 0f;
    private float m_MaxHP = 1f;

    //--------------------------------
    private void Start()
    {
        CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;
    }

    //--------------------------------
    private void Update()
    {
        //キャラクター画像の読み込みまで待機
        if (!MapCharacter.IsEndLoad)
        {
            return;
        }

        //画像の読み込みが終了したら初期設定
        if (!m_IsEndSet)
        {
            SetGauge();
        }

        //ゲージ更新
        if (m_IsEndSet)
        {
            Update_Gauge();
        }
    }

    //--------------------------------
    //ゲージ表示の初期設定
    private void SetGauge()
    {
        //NPC_ID
        CharacterState localState = MapCharacter.LocalState;
        int char_id = localState.id;

        //対象画像
        SpriteRenderer sr = MapCharacter.CharSprite;
        if (sr.sprite == null)
        {
            // With no sprite yet, m_IsEndSet stays false and Update tries again next frame.
            return;
        }

        //画像サイズから表示位置を調整する
        Vector2 ui_size = sr.bounds.size;

        //表示サイズは画像の横幅の3割をUIの単位に換算したもの
        ui_size.x *= (0.3f * CanvasScaler.referencePixelsPerUnit);

        //表示位置を少し上へずらす
        Vector3 localPos = Vector2.zero;
        // The bar sits at 1.2 times the shadow Y position from the character parameters.
        localPos.y = ParamManager.GetCharacterParam(char_id).shadowPos_y * 1.2f;
        transform.localPosition = localPos;

        //設定完了
        ui_size.y = 1f + 2f;
        // Example: a sprite 2 units wide with 100 reference pixels per unit gives a 60 by 3
        // background and a 58 by 2.5 fill.
        BG.rectTransform.sizeDelta = ui_size;
        ui_size.x -= 2f;
        ui_size.y = 2f + 0.5f;
        Fill.rectTransform.sizeDelta = ui_size;
        m_IsEndSet = true;
    }

    //--------------------------------
    //ゲージ更新
    private void Update_Gauge()
    {
        //パラメータを取得
        CharacterState localState = MapCharacter.LocalState;

        float nowHP = localState.nowHP;
        float maxHP = CharacterManager.GetCharParam_MaxHP(localState);

        //HPが変動していたら更新
        if (m_NowHP != nowHP || m_MaxHP != maxHP)
        {
            m_NowHP = nowHP;
            m_MaxHP = maxHP;
            // Example: 30 of 120 HP gives a fill of 0.25.
            Fill.fillAmount = m_NowHP / m_MaxHP;
        }
    }

    //--------------------------------
    //非表示
    public void Hidden()
    {
        BG.color = new Color(BG.color.r, BG.color.g, BG.color.b, 0f);
        Fill.color = new Color(Fill.color.r, Fill.color.g, Fill.color.b, 0f);
    }

    //--------------------------------
    //表示
    public void Display()
    {
        BG.color = new Color(BG.color.r, BG.color.g, BG.color.b, 1f);
        Fill.color = new Color(Fill.color.r, Fill.color.g, Fill.color.b, 1f);
    }
}
