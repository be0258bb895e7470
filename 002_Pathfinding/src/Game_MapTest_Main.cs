/*
 * Runs a map test scene. Once map loading is over and the step is GAME_INIT, it fades the screen
 * in and moves the game manager to GAME_MAIN. From then on, each frame reads input. In GAME_MAIN,
 * a held left click that is not over UI sends the cursor's world position to the player as a move
 * target, unless the cursor is over an enemy or NPC. Repeated targets are throttled by a short
 * delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Game_MapTest_Main : MonoBehaviour
{
	private const float FADE_TIME = 0.3f;
	/// <summary>
	/// Seconds that must pass between move targets while the left button is held. At 60 fps, 0.35 s
	/// gives about one new target every 21 frames instead of one every frame.
	/// </summary>
	private const float MOVE_INPUT_DELAY = 0.35f;

	public GameObject m_Player;
	public Camera m_MapCamera;

	private GameManager GameManager;
	private FadeManager FadeManager;

	/// <summary>
	/// Counts down in Update_Input. A new target is accepted only when it is at or below zero, and
	/// each accepted target sets it back to MOVE_INPUT_DELAY.
	/// </summary>
	private float m_CurrentMoveInputDelay;

	void Start()
	{
		GameManager = SingletonMonoBehaviour<GameManager>.Instance;
		FadeManager = SingletonMonoBehaviour<FadeManager>.Instance;
	}

	void Update()
	{
		if (GameManager.IsNowMapLoading()) return;
		// The step stays GAME_INIT until SetupMainProcess finishes its fade, so this condition
		// holds on each frame of that wait.
		if (!GameManager.IsNowMapLoading() && GameManager.GetGameStep() == Common.DEFINE.GAME_STEP.GAME_INIT) {
			StartCoroutine(SetupMainProcess());
		}
		
		Update_Input();
	}

	/// <summary>
	/// Waits the full FADE_TIME after starting the fade, so GAME_MAIN, the only step in which
	/// Update_Input acts, begins once the screen is fully shown.
	/// </summary>
	private IEnumerator SetupMainProcess()
	{
		FadeManager.FadeIn(FADE_TIME, 0f);
		yield return new WaitForSeconds(FADE_TIME);

		GameManager.SetGameStep(Common.DEFINE.GAME_STEP.GAME_MAIN);
	}

	private void Update_Input()
	{
		if (GameManager.GetGameStep() != Common.DEFINE.GAME_STEP.GAME_MAIN) return;

		if (m_CurrentMoveInputDelay > 0f) {
			m_CurrentMoveInputDelay -= Time.deltaTime;
		}

		if (Input.GetButtonDown("ChangeMode_Dash")) {
			GameManager.ChangeDashMode();
		}

		// Assigning to a Vector2 drops the world z, leaving a 2D point for the raycast and the
		// move target.
		Vector2 TouchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

		// カーソル下のObjectが走査可能かを調べる
		RaycastHit2D[] rh = Physics2D.RaycastAll(TouchPos, Vector2.zero);
		// A zero-length ray returns every 2D collider under the point. The collider's parent is
		// tested because the MapCharacter sits there. Any enemy or NPC hit clears movable, so
		// clicking on them never sets a move target.
		bool movable = true;
		for (int i = 0; i < rh.Length; ++i) {
			RaycastHit2D r = rh[i];
			if (r) { // ColliderにHitした？
				GameObject obj = r.collider.gameObject.transform.parent.gameObject;
				if (obj.GetComponent<MapCharacter>() != null) { // MapCharacterを継承している？
					if (obj.GetComponent<MapCharacter>().CharType == Common.DEFINE.MAPCHAR_TYPE.ENEMY ||
						obj.GetComponent<MapCharacter>().CharType == Common.DEFINE.MAPCHAR_TYPE.NPC) {
							movable = false;
						}
				}
			}
		}

		// 左クリック
		if (Input.GetButton("LeftClick")) {
			if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) {
				Debug.Log("UILeftClick");
				return;
				// UIの上をクリックしている時は処理をしない
			} else {
				// Example: holding the button sets a target, then waits 0.35 s of deltaTime before
				// the next one is accepted.
				if (movable && m_CurrentMoveInputDelay <= 0f) {
					m_CurrentMoveInputDelay = MOVE_INPUT_DELAY;
					m_Player.GetComponent<MapCharacter>().SetMoveTarget(TouchPos);
				}
			}
		}

	}
}
