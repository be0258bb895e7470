/*
 * Confirmation panel for the pause menu. Open picks the message from the requested mode and from
 * whether MapManager permits saving at that moment. It then shows the panel and records the mode,
 * so the caller can read it back through DialogMode once the player answers.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PauseMenuDialog : MonoBehaviour {

	//GameManager参照
	private UIManager UIManager = null;
	private MapManager MapManager = null;
	private Common.DEFINE.UI_DIALOG_MODE m_DialogMode = Common.DEFINE.UI_DIALOG_MODE.RETURN_TITLE;
	public Common.DEFINE.UI_DIALOG_MODE DialogMode { get { return m_DialogMode; } }

	[SerializeField] Text m_DialogMsg = null;

	void Start () {
		this.UIManager = SingletonMonoBehaviour<UIManager>.Instance;
		this.MapManager = SingletonMonoBehaviour<MapManager>.Instance;
	}

	void Update (){

	}

	/// <summary>
	/// Four UI text ids cover the two modes times the save check. A mode outside both cases keeps
	/// the previous message text but is still stored.
	/// </summary>
	public void Open(Common.DEFINE.UI_DIALOG_MODE dialogType) {
		switch (dialogType) {
			case Common.DEFINE.UI_DIALOG_MODE.RETURN_TITLE :
				if (this.MapManager.IsPermitSave()) {
					m_DialogMsg.text = this.UIManager.GetUIText(312, Common.DEFINE.LANG_SETTING.NONE);
				} else {
					m_DialogMsg.text = this.UIManager.GetUIText(310, Common.DEFINE.LANG_SETTING.NONE);
				}
				break;
			case Common.DEFINE.UI_DIALOG_MODE.QUIT_GAME :
				if (this.MapManager.IsPermitSave()) {
					m_DialogMsg.text = this.UIManager.GetUIText(313, Common.DEFINE.LANG_SETTING.NONE);
				} else {
					m_DialogMsg.text = this.UIManager.GetUIText(311, Common.DEFINE.LANG_SETTING.NONE);
				}
				break;
		}
		var cg = GetComponent<CanvasGroup>();
		cg.alpha = 1;
		cg.blocksRaycasts = true;
		m_DialogMode = dialogType;
	}

	public void Close() {
		var cg = GetComponent<CanvasGroup>();
		cg.alpha = 0;
		cg.blocksRaycasts = false;
	}
}
