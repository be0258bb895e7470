/*
 * Top page of the pause menu. Each Open relabels the return-to-title and quit buttons with one of
 * two UI text pairs, chosen by MapManager.IsPermitSave, then makes the panel visible and
 * clickable.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PauseMenuTop : MonoBehaviour {
	
	//GameManager参照
	private UIManager UIManager = null;
	private MapManager MapManager = null;

	[SerializeField] Text returnTitleTxt = null;
	[SerializeField] Text quitGameText = null;
	void Start () {
		this.UIManager = SingletonMonoBehaviour<UIManager>.Instance;
		this.MapManager = SingletonMonoBehaviour<MapManager>.Instance;
	}

	void Update (){

	}

	public void Open() {
		// The check runs on every Open, so the labels follow the save permission whenever it
		// changes between pauses.
		if (this.MapManager.IsPermitSave()) {
			returnTitleTxt.text = this.UIManager.GetUIText(305, Common.DEFINE.LANG_SETTING.NONE);
			quitGameText.text = this.UIManager.GetUIText(306, Common.DEFINE.LANG_SETTING.NONE);
		} else {
			returnTitleTxt.text = this.UIManager.GetUIText(302, Common.DEFINE.LANG_SETTING.NONE);
			quitGameText.text = this.UIManager.GetUIText(303, Common.DEFINE.LANG_SETTING.NONE);
		}
		var cg = GetComponent<CanvasGroup>();
		cg.alpha = 1;
		cg.blocksRaycasts = true;
	}

	public void Close() {
		var cg = GetComponent<CanvasGroup>();
		cg.alpha = 0;
		cg.blocksRaycasts = false;
	}
}
