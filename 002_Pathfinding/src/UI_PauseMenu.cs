/*
 * Runs the pause screen. It shows and hides itself through a CanvasGroup and routes clicks between
 * a top menu, a confirmation dialog and a config panel. Start caches the manager singletons and
 * hides the menu. Open then reads UIManager.PauseMenuMode to pick the first panel. When the dialog
 * is answered, its stored mode decides which UIManager coroutine runs on this component.
 */
using UnityEngine;


public class UI_PauseMenu : MonoBehaviour {

	//GameManager参照
	private UIManager UIManager = null;
	private FadeManager FadeManager = null;
	private AudioManager AudioManager = null;
	private GameManager GameManager = null;
	
	[SerializeField] UI_PauseMenuTop m_MenuTop = null;
	[SerializeField] UI_PauseMenuDialog m_MenuDialog = null;
	[SerializeField] UI_Config m_UIConfig = null;

	void Start () {
		this.UIManager = SingletonMonoBehaviour<UIManager>.Instance;
		this.FadeManager = SingletonMonoBehaviour<FadeManager>.Instance;
		this.AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;
		this.GameManager = SingletonMonoBehaviour<GameManager>.Instance;

		Close();	
	}

	void Update (){

	}

	/// <summary>
	/// In QUIT_GAME mode the top menu is skipped and the quit confirmation appears at once. A mode
	/// outside both cases leaves the sub-panels as they are, but the menu still becomes visible.
	/// </summary>
	public void Open() {
		var uiMode = this.UIManager.PauseMenuMode;
		switch (uiMode) {
			case Common.DEFINE.UI_PAUSEMENU_MODE.NORMAL:
				m_MenuTop.Open();
				m_MenuDialog.Close();
				break;
			case Common.DEFINE.UI_PAUSEMENU_MODE.QUIT_GAME:
				m_MenuTop.Close();
				m_MenuDialog.Open(Common.DEFINE.UI_DIALOG_MODE.QUIT_GAME);
				break;
		}

		// Setting alpha and blocksRaycasts together makes the panel visible and clickable. Close
		// reverses both, so a hidden menu does not catch clicks.
		var cg = GetComponent<CanvasGroup>();
		cg.alpha = 1;
		cg.blocksRaycasts = true;
	}

	public void Close() {
		var cg = GetComponent<CanvasGroup>();
		cg.alpha = 0;
		cg.blocksRaycasts = false;
	}

	public void OnClick_ReturnGame() {
		//一つ戻る
		this.UIManager.ChangeUIMode(Common.DEFINE.UI_MODE.NONE);
	}
	public void OnClick_Tutorial() {
		//SEの再生
		this.AudioManager.PlaySE("SE0010", 0.0f);
		this.UIManager.ChangeUIMode(Common.DEFINE.UI_MODE.TUTORIAL);
	}
	public void OnClick_Config() {

		//SEの再生
		this.AudioManager.PlaySE("SE0010", 0.0f);
 		m_MenuTop.Close();
		m_UIConfig.Open();
	}

	public void OnClick_ReturnTitle() {
		//SEの再生
		this.AudioManager.PlaySE("SE0010", 0.0f);
 		m_MenuTop.Close();
		m_MenuDialog.Open(Common.DEFINE.UI_DIALOG_MODE.RETURN_TITLE);
	}

	public void OnClick_QuitGame() {
		//SEの再生
		this.AudioManager.PlaySE("SE0010", 0.0f);
 		m_MenuTop.Close();
		m_MenuDialog.Open(Common.DEFINE.UI_DIALOG_MODE.QUIT_GAME);

	}

	/// <summary>
	/// DialogMode still holds the mode from the dialog's last Open call, so reading it after Close
	/// still selects return-to-title or quit.
	/// </summary>
	public void OnClick_Dialog_OK() {
		m_MenuDialog.Close();
		//ダイアログのモードを参照して動作を決定
		var dialogMode = m_MenuDialog.DialogMode;
		switch (dialogMode) {
			case Common.DEFINE.UI_DIALOG_MODE.RETURN_TITLE :
				StartCoroutine(this.UIManager.ReturnMapToTitle());
				break;
			case Common.DEFINE.UI_DIALOG_MODE.QUIT_GAME :
				StartCoroutine(this.UIManager.QuitGame());
				break;
		}
	}
	/// <summary>
	/// This mirrors Open. In NORMAL mode it returns to the top menu. In QUIT_GAME mode the top menu
	/// was never shown, so it leaves the pause UI entirely.
	/// </summary>
	public void OnClick_Dialog_Cancel() {
		var uiMode = this.UIManager.PauseMenuMode;
		switch (uiMode) {
			case Common.DEFINE.UI_PAUSEMENU_MODE.NORMAL :
				//SEの再生
				this.AudioManager.PlaySE("SE0010", 0.0f);
				m_MenuDialog.Close();
				m_MenuTop.Open();
				break;
			case Common.DEFINE.UI_PAUSEMENU_MODE.QUIT_GAME :
				this.UIManager.ChangeUIMode(Common.DEFINE.UI_MODE.NONE);
				break;
		}
	}

}
