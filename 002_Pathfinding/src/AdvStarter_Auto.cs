/*
 * Each frame, once no map is loading and the game step is GAME_INIT, GAME_MAIN or ADV_END, checks
 * the serialized scenario flags through GameManager and, when they match, hands the serialized
 * label to AdvDirectManager.SetEVLabel. The label is set again on every frame in which these
 * conditions still hold.
 */
using UnityEngine;

public class AdvStarter_Auto : MonoBehaviour {
    private GameManager GameManager = null;
    private AdvDirectManager AdvDirectManager = null;
    //-----------------------------------------

    [SerializeField] private Common.ScenarioFlagState[] m_ScenarioFlags = null;
    [SerializeField] private string m_ScenarioLabel = null;

	// Use this for initialization
	void Start () {
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        AdvDirectManager = SingletonMonoBehaviour<AdvDirectManager>.Instance;
    }
	
	// Update is called once per frame
	void Update () {
        // Nothing is checked while a map is loading.
        if (GameManager.IsNowMapLoading()) {
            return;
        }

        switch (GameManager.GetGameStep()) {
            case Common.DEFINE.GAME_STEP.GAME_INIT:
            case Common.DEFINE.GAME_STEP.GAME_MAIN:
            case Common.DEFINE.GAME_STEP.ADV_END: {
                if (GameManager.CompareFlagState(m_ScenarioFlags)) {
                    AdvDirectManager.SetEVLabel(m_ScenarioLabel);
                } 
            } break;
        }
    }
}
