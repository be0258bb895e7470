/*
 * Each frame, makes the target toggle interactable only while the engine's page allows skipping; a
 * missing engine is looked up in the scene.
 */
using Utage;
using UnityEngine.UI;
using UnityEngine;

[AddComponentMenu("Utage/TemplateUI/SkipButtonState")]
public class UtageUguiSkipButtonState : MonoBehaviour
{	
	public AdvEngine Engine
	{
		get
		{
			return engine?? (engine = FindObjectOfType<AdvEngine>());
		}
	}
	[SerializeField]
	AdvEngine engine;

	public Toggle target;

	void Update()
	{
		if (target == null)
		{
			return;
		}
		target.interactable = Engine.Page.EnableSkip();
	}
}
