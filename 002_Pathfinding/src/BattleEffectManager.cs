/*
 * Loads battle effect prefabs by ID, plays them, and removes them later. A single persistent
 * instance caches ParamManager in Start. PlayEffect reads the effect's param, picks a parent
 * object, loads the prefab from Resources asynchronously, parents and scales it, offsets the
 * position by the parent, then waits on the prefab's BattleEffect.StartEffect.
 * DestroyBattleEffects clears effects under the BattleEffects object, optionally by tag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトルエフェクトマネージャー
/// </summary>
public class BattleEffectManager : SingletonMonoBehaviour<BattleEffectManager> {
    //=====================================================================
    /// definition
    public const string BATTLEEFFECT_PARENT_OBJ_NAME = "BattleEffects";

    //=====================================================================
    /// member variables
    ParamManager ParamManager;

    //=====================================================================
    // Function

    /// <summary>
    /// 初期化
    /// </summary>
    public void Awake() {
        // シーンを跨がないように設定.
        if (this != Instance) {
            // A second copy destroys itself, and the return keeps it from being marked persistent.
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Use this for initialization
    /// </summary>
	void Start() {
        // PlayEffect reads this cached reference, so it must not run before Start.
        ParamManager = ParamManager.Instance;
    }
	
	/// <summary>
    /// Update is called once per frame
    /// </summary>
	void Update() {

    }

    /// <summary>
    /// エフェクト再生（強制コルーチン実行させない）
    /// </summary>
    /// <param name="id">バトルエフェクトID</param>
    /// <param name="pos">座標</param>
    public void PlayEffect_NotCoroutine(int id, Vector2 pos, Vector3 scale, GameObject parentObj = null, bool isAdv = false) {
        
        // Runs the coroutine on this manager, so the caller cannot wait for it to finish.
        StartCoroutine(PlayEffect(id, pos, scale, parentObj, isAdv));

    }

    /// <summary>
    /// エフェクト再生
    /// </summary>
    /// <param name="id">バトルエフェクトID</param>
    /// <param name="pos">座標</param>
    public IEnumerator PlayEffect(int id, Vector2 pos, Vector3 scale, GameObject parentObj = null, bool isAdv = false) {

        // エフェクトのデータ取得
        Data_BattleEffect.Param param = ParamManager.GetBattleEffectParam(id);
        // An unknown ID ends the effect quietly.
        if (param == null) yield break;

        // エフェクトプレハブを配置するためのオブジェクトを取得.
        if (parentObj == null) {
            // With no parent given, the effect goes under the object found by this name.
            parentObj = GameObject.Find(BATTLEEFFECT_PARENT_OBJ_NAME);
            if (parentObj == null) yield break;
        }

        // 非同期でエフェクトをロード
        string prefabPath = "Prefabs/BattleEffect/" + param.effectName;
        ResourceRequest resReq = Resources.LoadAsync(prefabPath);
        // Polls every frame until the asset load completes.
        while (resReq.isDone == false) {
            yield return new WaitForEndOfFrame();
        }

        // The parent may have been destroyed while the asset was loading.
        if (parentObj == null) yield break;

        // 生成してエフェクトを開始.
        GameObject effectObj = GameObject.Instantiate(resReq.asset) as GameObject;
        effectObj.name = param.effectName;
        effectObj.transform.parent = parentObj.transform;

        // All three components are overwritten, so the prefab's own scale is replaced by the
        // argument.
        Vector3 effectScale = effectObj.transform.localScale;
        effectScale.x = scale.x;
        effectScale.y = scale.y;
        effectScale.z = scale.z;
        effectObj.transform.localScale = effectScale;

        if (isAdv == true) {
            // This tag lets DestroyBattleEffects("AdvBattleEffect") remove only these effects.
            effectObj.tag = "AdvBattleEffect";
        }

        if (parentObj != null) {
            // pos is relative to the parent, e.g. parent at (2,3) and pos (1,0) gives (3,3).
            pos.x += parentObj.transform.position.x;
            pos.y += parentObj.transform.position.y;
        }

        yield return StartCoroutine(effectObj.GetComponent<BattleEffect>().StartEffect(id, pos));
    }

    /// <summary>
    /// エフェクトを削除する
    /// </summary>
    public void DestroyBattleEffects(string tag = "NONE") {

        GameObject obj = GameObject.Find(BATTLEEFFECT_PARENT_OBJ_NAME);

        // エフェクトオブジェクトが存在すれば削除する
        if (obj != null) {

            var effects = obj.GetComponentsInChildren<BattleEffect>();

            foreach (BattleEffect effect in effects) {
                // The default "NONE" removes every effect regardless of tag.
                if (tag == "NONE" || effect.gameObject.tag == tag) {
                    Destroy(effect.gameObject);
                }
            }
        }

    }
}
