/*
 * Shows one costume entry for a player ID and applies that costume when clicked. SetData waits for
 * Start to fetch the managers, then loads the ID's animation clip from the character animation
 * bundle and fills the class, costume and flavor texts. After that it makes the entry visible
 * through its CanvasGroup. Hovering plays the clip and leaving stops it. A click changes the
 * costume through GameManager, clears buffs and ability recast times, plays a sound only for a
 * different costume, and leaves the UI mode one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Common;

/// <summary>
/// ？キャラ変スクリプト
/// </summary>
public class UI_CostumeChangeEntry : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    // 各種ManagerクラスへのReference
    private CharacterManager CharacterManager = null;
    private AnimationManager AnimationManager = null;
    private UIManager UIManager = null;
    private GameManager GameManager = null;
    private AudioManager AudioManager = null;

    /// <summary>
    /// Stays -1 until SetData stores an ID, and OnClick uses whatever value is stored.
    /// </summary>
    private int m_PlayerID = -1;
    /// <summary>
    /// SetData can start before Start has run, so it polls this flag before touching any manager
    /// reference.
    /// </summary>
    private bool m_IsEndInit = false;
    private AnimationClip m_AnimacionClip;

    [SerializeField] private SimpleAnimator m_SimpleAnimator;
    [SerializeField] private Text m_ClassName;
    [SerializeField] private Text m_CostumeName;
    [SerializeField] private Text m_FlavorText;

    // Use this for initialization
    private void Start()
    {
        // 各種Managerクラスの取得
        this.CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
        this.AnimationManager = SingletonMonoBehaviour<AnimationManager>.Instance;
        this.UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        this.GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        this.AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;

        m_IsEndInit = true;

        // The entry stays invisible and ignores pointer events until SetData reaches Open.
        Close();
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public IEnumerator SetData(int player_id)
    {
        // Hides the entry first, so it is only shown again by the Open at the end of this
        // coroutine.
        Close();

        while (m_IsEndInit == false)
        {
            yield return null;
        }

        m_PlayerID = player_id;

        // Only IDs 0 through 5 have texts in the switch below, and any other ID destroys the
        // entry.
        if(m_PlayerID >= 6 || m_PlayerID < 0)
        {
            Destroy(gameObject);
        }

        var spriteName = this.CharacterManager.GetSpriteName(player_id);

        // The clip name wraps the sprite name. For example, a sprite name "Knight" gives
        // "UI_Knight_SET_DL".
        var clipName = "UI_" + spriteName + "_SET_DL";
        // The bundle is requested only after the animation manager reports that its character
        // animation list exists.
        while (this.AnimationManager.IsCreatedCharAnimList() == false)
        {
            yield return null;
        }
        var assetBundle = this.AnimationManager.GetCharAnimBundle(player_id);
        // With no bundle for this player, there is nothing to animate, so the entry is removed and
        // the coroutine ends.
        if (assetBundle == null)
        {
            Destroy(gameObject);
            yield break;
        }

        // The asynchronous load is polled once per frame until the asset is ready.
        var animReq = assetBundle.LoadAssetAsync<AnimationClip>(clipName);
        while (animReq.isDone == false)
        {
            yield return null;
        }
        m_AnimacionClip = (AnimationClip)animReq.asset;
        // Applies the clip with 0 passed, as on pointer exit, so the entry starts in its
        // not-hovered state.
        StopAnim();

        // ロールによって設定を分岐する
        m_ClassName.text = this.UIManager.GetUIText(0, DEFINE.LANG_SETTING.NONE);
        switch (this.GameManager.GetPlayerRole(player_id))
        {
            case DEFINE.PLAYER_ROLE.MELEE:
                m_ClassName.text += this.UIManager.GetUIText(1, DEFINE.LANG_SETTING.NONE);
                break;
            case DEFINE.PLAYER_ROLE.CASTER:
                m_ClassName.text += this.UIManager.GetUIText(2, DEFINE.LANG_SETTING.NONE);
                break;
        }

        // Each ID maps to costume text 31+ID and flavor text 150+ID. For example, ID 4 uses texts
        // 35 and 154.
        switch (m_PlayerID)
        {
            case 0:
                m_CostumeName.text = this.UIManager.GetUIText(31, DEFINE.LANG_SETTING.NONE);
                m_FlavorText.text = this.UIManager.GetUIText(150, DEFINE.LANG_SETTING.NONE);
                break;
            case 1:
                m_CostumeName.text = this.UIManager.GetUIText(32, DEFINE.LANG_SETTING.NONE);
                m_FlavorText.text = this.UIManager.GetUIText(151, DEFINE.LANG_SETTING.NONE);
                break;
            case 4:
                m_CostumeName.text = this.UIManager.GetUIText(35, DEFINE.LANG_SETTING.NONE);
                m_FlavorText.text = this.UIManager.GetUIText(154, DEFINE.LANG_SETTING.NONE);
                break;
            case 2:
                m_CostumeName.text = this.UIManager.GetUIText(33, DEFINE.LANG_SETTING.NONE);
                m_FlavorText.text = this.UIManager.GetUIText(152, DEFINE.LANG_SETTING.NONE);
                break;
            case 3:
                m_CostumeName.text = this.UIManager.GetUIText(34, DEFINE.LANG_SETTING.NONE);
                m_FlavorText.text = this.UIManager.GetUIText(153, DEFINE.LANG_SETTING.NONE);
                break;
            case 5:
                m_CostumeName.text = this.UIManager.GetUIText(36, DEFINE.LANG_SETTING.NONE);
                m_FlavorText.text = this.UIManager.GetUIText(155, DEFINE.LANG_SETTING.NONE);
                break;
        }

        Open();
    }

    private void PlayAnim()
    {
        m_SimpleAnimator.Play(m_AnimacionClip, 0.75);
    }
    private void StopAnim()
    {
        m_SimpleAnimator.Play(m_AnimacionClip, 0);
    }

    /// <summary>
    /// Open and Close switch raycast blocking together with alpha, so a hidden entry receives no
    /// hover or click.
    /// </summary>
    private void Open()
    {
        var cg = GetComponent<CanvasGroup>();
        cg.alpha = 1;
        cg.blocksRaycasts = true;
    }

    private void Close()
    {
        var cg = GetComponent<CanvasGroup>();
        cg.alpha = 0;
        cg.blocksRaycasts = false;
    }

    /// <summary>
    /// ポインタが上に乗ったときの処理
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        PlayAnim();
    }


    /// <summary>
    /// ポインタが上から外れたときの処理
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        StopAnim();
    }

    /// <summary>
    /// ポインタがクリックされたときの処理
    /// </summary>
    public void OnClick()
    {
        // Captured before ExecCostumeChange, so the comparison uses the costume in place before
        // this click.
        var f = false;

        // 今のコスチューム以外の場合 => true
        if(m_PlayerID != this.GameManager.GetPlayerState().id)
        {
            f = true;
        }

        this.GameManager.ExecCostumeChange(m_PlayerID);

        // バフデバフ削除
        var mapCharacter = this.CharacterManager.GetPlayerMapCharacter();
        // The character is passed by ref, so RemoveAllBuff may replace the local reference.
        this.CharacterManager.RemoveAllBuff(ref mapCharacter);

        // 能力のクールタイム解除
        var command = this.GameManager.GetPlayerState_CmdList();
        // Each command is read, changed and stored back, which a struct element type requires.
        // Afterwards the whole list is handed back to GameManager.
        for(int i = 0; i < command.Count; i++)
        {
            var cmd = command[i];
            cmd.CurrentRecastTime = 0;
            command[i] = cmd;
        }
        this.GameManager.SetPlayerState_CmdList(command);

        if (f)
        {
            this.AudioManager.PlaySE("SE0100", 0f);
        }

        // The UI mode change is deferred through a coroutine rather than done inside the click
        // handler.
        StartCoroutine(_OnClick());
    }

    IEnumerator _OnClick()
    {
        // Waits one frame before leaving the UI mode.
        yield return null;
        this.UIManager.ChangeUIMode(DEFINE.UI_MODE.NONE);
    }
}
