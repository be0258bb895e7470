/*
 * Plays a one-time death effect for enemy characters. When the MapCharacter's action becomes DEAD,
 * the sprite fades from opaque to transparent while the object scales up by half. Both tweens run
 * over 1.25 seconds with ease-out.
 */
using UnityEngine;

public class CharacterSprite : MonoBehaviour {
    private bool m_IsExecDeadTween = false;
    //-----------------------------------------

    [SerializeField] private SpriteRenderer SpriteRenderer = null;
    [SerializeField] private MapCharacter MapCharacter = null;

    // Use this for initialization
    void Start () {
		
	}

    // Update is called once per frame
    void Update() {
        if (MapCharacter.Action == Common.DEFINE.MAPCHAR_ACTION.DEAD && 
            MapCharacter.CharType == Common.DEFINE.MAPCHAR_TYPE.ENEMY && 
            !m_IsExecDeadTween) {
            // The flag is set before the tweens start, so they start only once even though DEAD
            // stays true on later frames.
            m_IsExecDeadTween = true;
            StartDeadTween();
        }
    }
    private void StartDeadTween() {
        // The target scale is 1.5 times the current local x and y, e.g. 2 becomes 3; z is left
        // unchanged.
        Vector3 uppedScale = transform.localScale;
        uppedScale.x = uppedScale.x * 1.5f;
        uppedScale.y = uppedScale.y * 1.5f;

        float tweenTime = 1.25f;
        iTween.EaseType easeType = iTween.EaseType.easeOutQuad;

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 1.0f,
            "to", 0,
            "time", tweenTime,
            "onupdatetarget", gameObject,
            "onupdate", "UpdateTween_Alpha",
            "easeType", easeType));
        iTween.ScaleTo(gameObject, iTween.Hash(
            "x", uppedScale.x,
            "y", uppedScale.y,
            "time", tweenTime,
            "easeType", easeType));
    }
    private void UpdateTween_Alpha(float value) {
        // Only alpha is changed; the sprite's RGB tint is kept.
        var color = SpriteRenderer.color;
        color.a = value;
        SpriteRenderer.color = color;
    }

    //-----------------------------------------
    void OnDestroy() {
        iTween.Stop(gameObject);
    }
}
