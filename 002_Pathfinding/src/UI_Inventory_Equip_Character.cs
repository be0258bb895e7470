/*
 * Shows the animated character portrait on the inventory equip screen. Start records the player id
 * and starts a coroutine that loads the matching animation clip from the AnimationManager's asset
 * bundle and plays it on the SimpleAnimator. During UI_MAIN, once AnimationManager reports its
 * list ready, Update starts the coroutine again whenever the player id changes. A flag lets only
 * one load run at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UI_Inventory_Equip_Character : MonoBehaviour {

	// 各class
	private GameManager GameManager;
	private CharacterManager CharacterManager;
	private AnimationManager AnimationManager;

	// アニメ更新中チェック
	private bool							m_IsRunningUpdateDraw;

	// アニメを制御するためのコンポーネント
	[SerializeField] private SimpleAnimator	m_SimpleAnimator;
	[SerializeField] private Image			m_CharImage;

	// プレイヤー情報
	private int								m_PlayerID = -1;         // 今 表示している プレイヤーのID

	/// <summary>
	/// The id is stored before the coroutine starts, because Update_Draw reads m_PlayerID rather
	/// than taking it as a parameter.
	/// </summary>
	void Start () {
		this.GameManager = SingletonMonoBehaviour<GameManager>.Instance;
		this.CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
		this.AnimationManager = SingletonMonoBehaviour<AnimationManager>.Instance;

		// プレイヤーのIDを取得
		m_PlayerID = this.GameManager.GetPlayerState().id;
		StartCoroutine(Update_Draw());
	}
	
	void Update () {
		// まだ AnimationManager の準備が終わってない場合はスルー
		if( !AnimationManager.IsCreatedCharAnimList()) {
			// Nothing is checked until AnimationManager reports that its character animation list
			// is created.
			return;
		}

		// インベントリ画面以外なら更新しない
		if( GameManager.GetGameStep() != Common.DEFINE.GAME_STEP.UI_MAIN) {
			return;
		}

		// プレイヤーのIDが異なっていたら
		if( m_PlayerID != this.GameManager.GetPlayerState().id ) {
			// The new id is stored first so the coroutine loads the clip for it.
			m_PlayerID = this.GameManager.GetPlayerState().id;
			StartCoroutine( Update_Draw() );
		}
	}
	
	/// <summary>
	/// If the flag is already set, the coroutine returns at once. Otherwise it hides the image,
	/// checks the id is 0–5, builds the clip name "UI_" + sprite name + "_SET_DL", loads it
	/// asynchronously, plays it, and shows the image. Each early exit clears the flag so a later
	/// call can run.
	/// </summary>
	private IEnumerator Update_Draw() {

		// 実行中なら何もしない
		if( m_IsRunningUpdateDraw ) {
			yield break;
		}
		m_IsRunningUpdateDraw = true;

		// The portrait stays hidden while loading and after any early exit; only a successful play
		// turns it back on.
		m_CharImage.enabled = false;

		// プレイヤーのIDが異常かチェック
		if( m_PlayerID >= 6 || m_PlayerID < 0) {
			m_IsRunningUpdateDraw = false;
			yield break;
		}

		// スプライト名を取得
		string spriteName = this.CharacterManager.GetSpriteName(m_PlayerID);

		// アニメーション名を取得
		string clipName = "UI_" + spriteName + "_SET_DL";

		// アニメーションAssetBundleを取得
		AssetBundle	assetBundle = this.AnimationManager.GetCharAnimBundle(m_PlayerID);
		if( assetBundle == null) {
			m_IsRunningUpdateDraw = false;
			yield break;
		}

		// アニメーションAssetを呼び出し
		AssetBundleRequest animReq = assetBundle.LoadAssetAsync<AnimationClip>( clipName);
		// Yields one frame at a time until the async load completes.
		while( animReq.isDone == false) {
			yield return null;
		}
		AnimationClip clip = (AnimationClip)animReq.asset; 

		// キャラアニメーション
		m_SimpleAnimator.Play(clip, 0.375);
		m_CharImage.enabled = true;

		m_IsRunningUpdateDraw = false;
	}
}
