/*
 * Places a battle effect at a 2D position and configures it from parameters fetched by id:
 * particle sorting order, an optional sound loaded from Resources, an optional light fade and an
 * optional timed self-destroy. Start caches the managers and any child Light, stores that light's
 * intensity and sets it to zero. StartEffect, run as a coroutine, waits for that setup before it
 * reads the parameters. The light fade is chained through iTween callbacks: SetTween_InLight
 * raises the intensity to the stored value and on completion calls SetTween_OutLight, which lowers
 * it back to zero. Both tweens apply their values through UpdateTween_Light.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Data_BattleEffect;

public class BattleEffect : MonoBehaviour {
    private ParamManager ParamManager = null;
    private ConfigManager ConfigManager = null;

    private Light Light = null;
    private float m_LightIntensity = 0.0f;

    //-----------------------------------

    [SerializeField] private Param param;
    public Param Param { get { return this.param; } }

    // Use this for initialization
    void Start() {
        ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;
        ConfigManager = SingletonMonoBehaviour<ConfigManager>.Instance;

        Light = GetComponentInChildren<Light>();
        if (Light != null) {
            m_LightIntensity = Light.intensity;
            Light.intensity = 0.0f;
        }
    }

    // Update is called once per frame
    void Update() {

    }

    //IDはCommon.DEFINE.MODEL_EFFECT_NAME参照
    public IEnumerator StartEffect(int id, Vector2 pos) {
        // Only x and y are taken from pos; the object's existing z is kept.
        Vector3 setPos = transform.position;
        setPos.x = pos.x;
        setPos.y = pos.y;
        transform.position = setPos;

        // StartEffect can begin before Start has cached the managers, so it waits until
        // ParamManager is set.
        while (ParamManager == null) {
            yield return new WaitForEndOfFrame();
        }

        // If no child light is found, this waits a single extra frame and then goes on; it does
        // not loop.
        if (Light == null) {
            yield return new WaitForEndOfFrame();
        }

        param = ParamManager.GetBattleEffectParam(id);
        // An id with no parameters destroys the whole effect object.
        if (param == null) {
            Destroy(gameObject);
            yield break;
        }

        if (Light != null) {
            SetTween_InLight();
        }

        //パーティクル読み込み失敗対策で書いてる
        if (param.orderInLayer != -1) {
            var particleSystemRen = gameObject.GetComponent<ParticleSystemRenderer>();
            if (particleSystemRen != null) {
                particleSystemRen.sortingOrder = param.orderInLayer;
            }
            var child = GetComponentsInChildren<ParticleSystemRenderer>();
            foreach (var child_particleSystemRen in child) {
                child_particleSystemRen.sortingOrder = param.orderInLayer;
            }
        }

        //Playの前にAddする必要がある
        //vyp22_waterdropとか2D用パーティクルだと変なSEが時々出る(mp3再生される)
        //Playする前は再生しないことを確認済み(印無し音声) => Play後も何故かなるので上記の予測是正
        if (param.seName != "NONE") {
            // A seName of "NONE" means no sound. Otherwise a fresh AudioSource is added with
            // playOnAwake off, and it plays only after its clip has finished loading.
            gameObject.AddComponent<AudioSource>();
            AudioSource audio = GetComponent<AudioSource>();
            audio.playOnAwake = false;

            string loadSEPath = "Audio/BattleEffectSE/" + param.seName;
            ResourceRequest resReq = Resources.LoadAsync(loadSEPath);
            while (!resReq.isDone) {
                yield return new WaitForEndOfFrame();
            }

            audio.clip = Instantiate(resReq.asset) as AudioClip;
            audio.loop = param.isSELoop;
            // The final volume is the configured SE volume times the effect's rate, e.g. 0.8 × 0.5
            // gives 0.4.
            audio.volume = ConfigManager.SEVolume;
            audio.volume *= param.seVolumeRate;
            audio.spatialBlend = param.seSpatialBlend;

            //デフォのままだと近距離だとデカすぎる　今はぼちぼちな値にしてある
            audio.rolloffMode = AudioRolloffMode.Linear;
            audio.dopplerLevel = 1f;
            audio.maxDistance = 16.0f;

            audio.Play();
        }

        // A lifeTime of -1 leaves the object in place; any other value is the number of seconds
        // before it is destroyed.
        if (param.lifeTime != -1) {
            Destroy(gameObject, param.lifeTime);
        }
    }

    private void SetTween_InLight() {
        // A -1 delay or time skips the fade in. The fade out is started only when the fade in
        // completes, so it is skipped as well.
        if (param.light_inDelay == -1 || param.light_inTime == -1) {
            return;
        }

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0.0f,
            "to", m_LightIntensity,
            "delay", param.light_inDelay,
            "time", param.light_inTime,
            "onupdatetarget", gameObject,
            "onupdate", "UpdateTween_Light",
            "oncompletetarget ", gameObject,
            "oncomplete", "SetTween_OutLight"));
    }

    private void SetTween_OutLight() {
        // A -1 here leaves the light at its full stored intensity.
        if (param.light_outDelay == -1 || param.light_outTime == -1) {
            return;
        }

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", m_LightIntensity,
            "to", 0.0f,
            "delay", param.light_outDelay,
            "time", param.light_outTime,
            "onupdatetarget", gameObject,
            "onupdate", "UpdateTween_Light"));
    }

    private void UpdateTween_Light(float value) {
        Light.intensity = value;
    }

    //-----------------------------------------
    void OnDestroy() {
        // Stops any tweens still running on this object when it is destroyed.
        iTween.Stop(gameObject);
    }
}
