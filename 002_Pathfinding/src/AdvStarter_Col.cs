/*
 * Sets a scenario label through AdvDirectManager when a player character's hit collider enters
 * this object's 2D trigger during GAME_MAIN and GameManager reports the serialized flags as
 * matching. Start caches the three managers and logs an error if the BoxCollider2D or Rigidbody2D
 * this component expects is missing. OnDrawGizmos outlines the box in yellow in the editor.
 */
using UnityEngine;

public class AdvStarter_Col : MonoBehaviour {
    private GameManager GameManager = null;
    private AdvDirectManager AdvDirectManager = null;
    private CharacterManager CharacterManager = null;
    //-----------------------------------------

    [SerializeField] private Common.ScenarioFlagState[] scenarioFlags = null;
    [SerializeField] private string scenarioLabel = null;

    void Start() {
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        AdvDirectManager = SingletonMonoBehaviour<AdvDirectManager>.Instance;
        CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;

        var col = GetComponent<BoxCollider2D>();
        var rigid = GetComponent<Rigidbody2D>();
        // Missing components are only logged; Start carries on and the component stays enabled.
        if (col == null || rigid == null) {
            Debug.Log("ERROR!! ColタイプのAdvStarterに当たり判定が設定されていません");
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnTriggerEnter2D(Collider2D col) {
        if (GameManager.GetGameStep() != Common.DEFINE.GAME_STEP.GAME_MAIN) {
            return;
        }

        if (col.tag != "Collider_CharHit") {
            return;
        }

        // The MapCharacter is looked up on the parent of the entering collider's object, so the
        // tagged collider must sit on a direct child of the character.
        var mapChar = col.transform.parent.gameObject.GetComponent<MapCharacter>();
        if (mapChar == null) {
            return;
        }

        if (!CharacterManager.IsPlayer(mapChar.LocalState)) {
            return;
        }
        if (!GameManager.CompareFlagState(scenarioFlags)) {
            return;
        }
        AdvDirectManager.SetEVLabel(scenarioLabel);
    }

    void OnDrawGizmos() {
        var boxCol = GetComponent<BoxCollider2D>();
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(transform.position, boxCol.size);
    }
}
