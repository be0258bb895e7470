/*
 * Drives one dropped item on the map. Start fetches the manager singletons and runs Init, which
 * resets the local state and sets the init flag. A caller then runs LoadItem with a saved state
 * and a launch force; it sets the sprite, position, scale, spin and rarity effect, then sets the
 * load flag. Only after both flags are set does Update do its per-frame work: a jump-then-fall
 * tween when the force is positive, a one-time physics push after the tween, sort order, the click
 * collider, copying the position back into the state, and the despawn countdown. ExecItemJump
 * clears the tween flags so a new jump plays.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MapItem : MonoBehaviour
{
    private ParamManager ParamManager = null;
    private ItemManager ItemManager = null;
    private GameManager GameManager = null;
    private BattleEffectManager BattleEffectManager = null;

    /// <summary>
    /// Started keeps Update_Tween from launching the jump twice. Ended is set by CompleteTween, or
    /// at once when the force is zero, and it unlocks the collider, the lower sort order and the
    /// physics push.
    /// </summary>
    private bool m_IsStartedTween = false;
    private bool m_IsEndedTween = false;
    /// <summary>
    /// Set when the post-tween push is applied, so Update_Rigidbody pushes only once.
    /// </summary>
    private bool m_IsStartedAddForce = false;
    /// <summary>
    /// Update starts the rigidbody coroutine every frame. While an earlier run is still inside its
    /// 0.1 s wait, this flag makes any new run exit at once.
    /// </summary>
    private bool m_IsRunningUpdateRigidbody = false;
    /// <summary>
    /// Launch strength set by LoadItem or ExecItemJump. Zero or below means no jump tween, no
    /// torque and no push.
    /// </summary>
    private float m_RigidbodyForce = 0f;
    private bool m_IsEndLoad = false;
    private bool m_IsEndInit = false;

    // <ローカルステート>
    [SerializeField]
    private Common.MapItemState m_LocalState;

    /// <summary>
    /// Filled by LoadItem. VALUABLE items skip the despawn countdown in Update.
    /// </summary>
    private Common.DEFINE.ITEM_CATEGORY itemCategory;

    // プロパティ
    public bool IsEndLoad { get { return m_IsEndLoad; } }
    public bool IsEndInit { get { return m_IsEndInit; } }

    // ローカルステート
    public Common.MapItemState LocalState { get { return m_LocalState;  } }

    // <ゲームオブジェクト格納用変数>
    [SerializeField]
    private SpriteRenderer m_Sprite;
    [SerializeField]
    private Rigidbody2D m_Rigidbody;
    [SerializeField]
    BoxCollider2D m_MouseCollider;

    [SerializeField]
    AudioSource m_NormalDropSE;
    [SerializeField]
    AudioSource m_RareDropSE;

    /// <summary>
    /// SpriteRendererを返す
    /// </summary>
    public SpriteRenderer Sprite { get { return m_Sprite; } }

    // =========================================================================
    /// <summary>
    /// シーン遷移してすぐ
    /// </summary>
    void Start()
    {
        // <各種マネージャ>
        ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;
        ItemManager = SingletonMonoBehaviour<ItemManager>.Instance;
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        BattleEffectManager = SingletonMonoBehaviour<BattleEffectManager>.Instance;

        // 初期化
        StartCoroutine(Init());
    }

    // =========================================================================
    /// <summary>
    /// 毎フレーム
    /// </summary>
    void Update()
    {
        // <初期化が一通り終わっているかどうか>
        if (m_IsEndInit == false) { return; }

        // <読み込みが一通り終わっているかどうか>
        if (m_IsEndLoad == false) { return; }

        Update_Tween();
        // Started every frame. The running flag inside makes extra starts return while one run is
        // still waiting.
        StartCoroutine(Update_Rigidbody());

        Update_Sprite();

        // The click collider is turned off in Init and in ExecItemJump, and turned back on only
        // once the tween has ended.
        if (m_IsEndedTween == true && m_MouseCollider.enabled == false)
        {
            m_MouseCollider.enabled = true;
        }

        // Writes the live position into the state, so LoadItem can restore it from a saved state
        // later.
        m_LocalState.pos_x = transform.position.x;
        m_LocalState.pos_y = transform.position.y;

        // <一定時間経ったら消す処理>
        // ※タウン移動では対象外
        // ※バリューアイテムは所持品としてカウントしているため、タウン移動後も消えないように対象外
        if ((this.GameManager.GetGameStep() == Common.DEFINE.GAME_STEP.GAME_MAIN))
        {
            // Returns before the timer check, so valuable items never count down or get destroyed
            // here.
            if (itemCategory == Common.DEFINE.ITEM_CATEGORY.VALUABLE)
            {
                return;
            }

            // The timer drops by frame time only in GAME_MAIN, so it is in seconds. For example, a
            // timer of 30 removes the item after about 30 seconds of main-step play.
            if (m_LocalState.timer <= 0f)
            {
                Destroy(gameObject);
            }
            else
            {
                m_LocalState.timer -= Time.deltaTime;
            }
        }
    }

    // =========================================================================
    /// <summary>
    /// 初期化プロセス（１回のみ）
    /// </summary>
    /// <returns></returns>
    IEnumerator Init()
    {
        // LoadItem later replaces this whole state object, so these -1 ids and the empty affix
        // list hold only until then.
        m_MouseCollider.enabled = false;
        m_LocalState = new Common.MapItemState();
        m_LocalState.item = new Common.ItemState();
        m_LocalState.item.affixList = new List<Common.Affix>();
        m_LocalState.item.item_id = -1;
        m_LocalState.map_id = -1;
        m_Rigidbody.simulated = true;
        // Update stays idle until this is set and, separately, until LoadItem sets m_IsEndLoad.
        m_IsEndInit = true;

        yield return null;

        yield break;
    }

    // =========================================================================
    /// <summary>
    /// アイテム読み込みプロセス
    /// </summary>
    /// <returns></returns>
    public IEnumerator LoadItem(Common.MapItemState state, float force)
    {
        m_LocalState = state;

        // ================================================================================
        // パラメーター
        Data_Item.Param param = ParamManager.GetItemParam(m_LocalState.item.item_id);
        // For an item id with no parameters the object destroys itself. m_IsEndLoad then never
        // becomes true.
        if (param == null)
        {
            Destroy(gameObject);
            yield break;
        }

        Vector3 pos = Vector3.zero;
        Vector3 scale = Vector3.zero;
        Vector3 rot = Vector3.zero;

        m_Sprite.sprite = ItemManager.GetIconSprite(param.id, m_LocalState.item.highGrade_id);
        pos = transform.position;

        // A saved position is applied only when both coordinates are above zero. Otherwise the
        // object keeps the position it was spawned at.
        if (state.pos_x > 0f && state.pos_y > 0f)
        {
            pos.x = state.pos_x;
            pos.y = state.pos_y;
        }

        transform.position = pos;

        // スプライト
        if (m_Sprite != null)
        {
            scale = m_Sprite.gameObject.transform.localScale;
            scale.x = param.iconScale_x;
            scale.y = param.iconScale_y;
            m_Sprite.gameObject.transform.localScale = scale;
        }
        // rot is still all zeros, so this resets the item to upright.
        transform.rotation = Quaternion.Euler(rot);

        // <Force>
        m_RigidbodyForce = force;
        // Only a launched item spins. The torque is 1 to 1.5, and a 50 percent roll flips its
        // sign; for example, 1.2 becomes -1.2 half the time.
        if (m_RigidbodyForce > 0f)
        {
            // <Torque>
            float torque = UnityEngine.Random.Range(1f, 1.5f);
            if (ProbabilityCalclator.DetectFromPercent(50))
            {
                torque *= -1f;
            }
            m_Rigidbody.AddTorque(torque);
        }

        // エフェクト
        int effect_id = -1;
        // Rarity picks the effect id. A rarity outside these five cases leaves -1.
        switch (state.item.rarity)
        {
            case Common.DEFINE.ITEM_RARITY.COMMON:
                effect_id = 100;
                break;

            case Common.DEFINE.ITEM_RARITY.MAGIC:
                effect_id = 101;
                break;

            case Common.DEFINE.ITEM_RARITY.EPIC:
                effect_id = 102;
                break;

            case Common.DEFINE.ITEM_RARITY.LEGEND:
                effect_id = 103;
                break;

            case Common.DEFINE.ITEM_RARITY.SET:
                effect_id = 104;
                break;
        }

        // <アイテムタイプ>
        itemCategory = ItemManager.GetItemCategory(m_LocalState.item.item_id);

        // <エフェクトスケール>
        Vector2 effect_scale = new Vector3(1f, 1f, 1f);

        // The load is marked done only after the effect coroutine finishes, so Update does nothing
        // while the effect plays.
        yield return StartCoroutine(
            this.BattleEffectManager.PlayEffect(effect_id, Vector2.zero, (Vector3)effect_scale,
                                                this.gameObject, false)
            );

        // <読み込み終了>
        m_IsEndLoad = true;
        yield return null;

        yield break;
    }

    // =========================================================================
    /// <summary>
    /// Update : Tween
    /// </summary>
    private void Update_Tween()
    {
        // Outside these two game steps nothing changes, so a pending jump waits until one of them
        // is active.
        if (this.GameManager.GetGameStep() != Common.DEFINE.GAME_STEP.GAME_MAIN &&
            this.GameManager.GetGameStep() != Common.DEFINE.GAME_STEP.ADV_MAIN)
        {
            return;
        }

        // With positive force the jump starts once. With no force the tween counts as done at
        // once, so the collider and sort order switch later in this same Update.
        if (m_IsStartedTween == false && m_RigidbodyForce > 0f)
        {
            m_IsStartedTween = true;

            // <Tween>
            SetTween_Jump();
        }
        else if (m_RigidbodyForce <= 0f)
        {
            m_IsStartedTween = true;
            m_IsEndedTween = true;
        }
    }

    // =========================================================================
    /// <summary>
    /// Update : Rigidbody
    /// </summary>
    private IEnumerator Update_Rigidbody()
    {
        if (m_IsRunningUpdateRigidbody == true) { yield break; }

        m_IsRunningUpdateRigidbody = true;

        // <Colliderのオンオフ>
        Common.DEFINE.GAME_STEP gameStep = this.GameManager.GetGameStep();
        // Physics runs in the two main steps. In any other step it is switched off after a 0.1 s
        // delay, and the running flag keeps new runs out during that wait.
        if (gameStep == Common.DEFINE.GAME_STEP.GAME_MAIN ||
            gameStep == Common.DEFINE.GAME_STEP.ADV_MAIN)
        {
            if (m_Rigidbody.simulated == false)
            {
                m_Rigidbody.simulated = true;
            }
        }
        else
        {
            if (m_Rigidbody.simulated == true)
            {
                yield return new WaitForSeconds(0.1f);
                m_Rigidbody.simulated = false;
            }
        }

        // <Force>
        if (m_IsEndedTween == true && m_IsStartedAddForce == false)
        {
            m_IsStartedAddForce = true;

            if (m_RigidbodyForce > 0f)
            {
                Vector2 force = Vector2.zero;

                force.x = Random.Range((m_RigidbodyForce * -1f), m_RigidbodyForce);
                force.y = (m_RigidbodyForce * -1f);

                m_Rigidbody.AddForce(force);
            }
        }

        m_IsRunningUpdateRigidbody = false;
    }

    // =========================================================================
    /// <summary>
    /// Update : Sprite
    /// </summary>
    private void Update_Sprite()
    {
        // Sorted at 101 while in flight and at 98 once landed, so a flying item draws over resting
        // items at 98.
        if (m_IsEndedTween == false)
        {
            m_Sprite.sortingOrder = 101;
        }
        else
        {
            m_Sprite.sortingOrder = 98;
        }
    }
    #region iTween 関連

    // <SetTween_Jump>
    private void SetTween_Jump()
    {
        // Rises 1 unit in 0.25 s with ease-out. iTween then calls SetTween_Fall by its string
        // name, so renaming that method breaks the chain.
        iTween.MoveBy(gameObject,
            iTween.Hash("y", 1f, "time", 0.25f, "oncompletetarget", gameObject, "oncomplete", "SetTween_Fall",
            "easeType", iTween.EaseType.easeOutQuad
            ));
    }

    // <SetTween_Fall>
    private void SetTween_Fall()
    {
        // Drops 1 unit in 0.25 s with ease-in, which brings the item back to its start height.
        // CompleteTween is then called by name.
        iTween.MoveBy(gameObject,
            iTween.Hash("y", -1f, "time", 0.25f, "oncompletetarget", gameObject, "oncomplete", "CompleteTween",
            "easeType", iTween.EaseType.easeInQuad
            ));
    }

    // <CompleteTween>
    private void CompleteTween()
    {
        // From the next Update on, this unlocks the collider, the 98 sort order and the one-time
        // push.
        m_IsEndedTween = true;

        // Relies on the rarity enum order: LEGEND and every value after it count as rare.
        if (this.m_LocalState.item.rarity >= Common.DEFINE.ITEM_RARITY.LEGEND)
        {
            m_RareDropSE.Play();
        }
        else
        {
            m_NormalDropSE.Play();
        }
    }

    /// <summary>
    /// Replays the drop for an item already lying on the map. It stops all motion, clears both
    /// tween flags and sets force 10, so Update_Tween starts a new jump. m_IsStartedAddForce is not
    /// cleared, so the downward push does not repeat.
    /// </summary>
    public void ExecItemJump()
    {
        m_Rigidbody.velocity = Vector2.zero;
        m_Rigidbody.angularVelocity = 0f;
        this.transform.rotation = Quaternion.Euler(Vector3.zero);

        m_MouseCollider.enabled = false;

        m_IsStartedTween = false;
        m_IsEndedTween = false;
        m_RigidbodyForce = 10f;

        float torque = UnityEngine.Random.Range(1f, 1.5f);
        if (ProbabilityCalclator.DetectFromPercent(50))
        {
            torque *= -1f;
        }
        m_Rigidbody.AddTorque(torque);


    }

    #endregion iTween

    /// <summary>
    /// Stops this object's tweens, so no oncomplete callback runs on a destroyed item.
    /// </summary>
    private void OnDestroy()
    {
        // iTween
        iTween.Stop(this.gameObject);
    }
}
