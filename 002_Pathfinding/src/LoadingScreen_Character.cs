/*
 * Shows the player character's dash animation on a loading-screen Image. StartAnimation, run as a
 * coroutine, waits for the GameManager singleton to exist, for Start to have cached it and for its
 * init to end. It then builds the clip name from the player's sprite name, waits for
 * AnimationManager's character animation list, loads the clip from the player's asset bundle and
 * plays it through the SimpleAnimator. StopAnimation hides the Image and disables the animator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen_Character : MonoBehaviour {
    private GameManager GameManager = null;
    private AnimationManager AnimationManager = null;
    private CharacterManager CharacterManager = null;
    //--------------------------------------

    [SerializeField] private Image Image = null;
    [SerializeField] private SimpleAnimator Animator = null;

	// Use this for initialization
	void Start () {
       GameManager = SingletonMonoBehaviour<GameManager>.Instance;
       AnimationManager = SingletonMonoBehaviour<AnimationManager>.Instance;
        CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
    }

    // Update is called once per frame
    void Update () {
		
	}

    public IEnumerator StartAnimation() {
        while (SingletonMonoBehaviour<GameManager>.Instance == null) {
            yield return null;
        }
        while (GameManager == null) {
            yield return null;
        }
        while (!GameManager.IsEndInit) {
            yield return null;
        }

        // The sprite is cleared so that the later wait can tell when the animator has assigned its
        // first frame.
        Image.sprite = null;

        int player_id = GameManager.GetPlayerState().id;
        string spriteName = CharacterManager.GetSpriteName(player_id);
        // For example, a sprite name "HERO" gives the clip name "UI_HERO_DASH_L".
        string clipName = "UI_" + spriteName + "_DASH_L";
        
        while (AnimationManager.IsCreatedCharAnimList() == false) {
            yield return null;
        }

        var assetBundle = AnimationManager.GetCharAnimBundle(player_id);
        // Without a bundle nothing is shown and the coroutine simply ends.
        if (assetBundle != null) {
            AssetBundleRequest animReq = assetBundle.LoadAssetAsync<AnimationClip>(clipName);
            while (!animReq.isDone) {
                yield return null;
            }

            Animator.enabled = true;
            Image.enabled = true;
            // The image stays fully transparent until the animator has set a sprite.
            Image.color = new Color32(0, 0, 0, 0);

            AnimationClip clip = animReq.asset as AnimationClip;
            Animator.Play(clip, 0.75f);

            while (Image.sprite == null) {
                yield return null;
            }

            yield return null;//Unityのスプライト更新は遅延がある？
            Image.color = new Color32(255, 255, 255, 255);
        }
    }

    public IEnumerator StopAnimation() {
        Image.enabled = false;
        Animator.enabled = false;
        yield return null;
    }
}
