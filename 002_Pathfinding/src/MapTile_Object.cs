/*
 * Shows or hides a group of child tilemaps, particles, lights, sounds and sprites based on
 * scenario flags. Start hides everything and clears particles. After that, each Update runs only
 * while no map is loading: it shows the group when GameManager's flag check passes and hides it
 * when the check fails. With isReferMapParam set, the group also stays hidden unless MapManager's
 * light state equals isActivateLight.
 */
using UnityEngine;

public class MapTile_Object : MonoBehaviour
{
    private MapManager MapManager = null;
    private GameManager GameManager = null;

    // シナリオフラグ配列
    [SerializeField]
    private Common.ScenarioFlagState[] scenarioFlags;

    /// <summary>
    /// マップパラメーターを参照するかどうか
    /// </summary>
    [SerializeField]
    private bool isReferMapParam = false;

    /// <summary>ライティングをアクティベートしたかどうか（isReferMapParam＝true時）</summary>
    [SerializeField]
    private bool isActivateLight;

    /// <summary>
    /// Holds the state last applied, so SetActive runs only on a change, not every frame.
    /// </summary>
    private bool isActive = false;

    // =========================================================================
    void Start()
    {
        // 各種マネージャ
        MapManager = SingletonMonoBehaviour<MapManager>.Instance;
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;

        SetActive(false, true);
    }

    // =========================================================================
    void Update()
    {
        if (this.GameManager.IsNowMapLoading() == true) { return; }


        // マップパラメーターを参照するフラグ
        if (isReferMapParam == true && isActivateLight != this.MapManager.IsActivateLight())
        {
            // A light-state mismatch hides the group and returns before the flag check, so the
            // flags cannot show it.
            if (isActive == true)
            {
                SetActive(false, false);
            }
            return;
        }

        // FlagStateの判定
        if (this.GameManager.CompareFlagState(scenarioFlags) == true && isActive == false)
        {
            // CompareFlagState can run twice a frame. A switch happens only when the result
            // differs from isActive.
            SetActive(true, false);
        }
        else if (this.GameManager.CompareFlagState(scenarioFlags) == false && isActive == true)
        {
            SetActive(false, false);
        }
    }

    // =========================================================================
    /// <summary>
    /// オブジェクトの配置
    /// </summary>
    private void SetActive(bool b, bool isParticleClear)
    {
        // Components are gathered again on every call, including those on this object itself. By
        // default GetComponentsInChildren skips inactive children, so those are left as they are.
        Nostalgia.Map[] lawns = this.GetComponentsInChildren<Nostalgia.Map>();
        ParticleSystem[] particles = this.GetComponentsInChildren<ParticleSystem>();
        Light[] lights = this.GetComponentsInChildren<Light>();
        AudioSource[] sounds = this.GetComponentsInChildren<AudioSource>();
        SpriteRenderer[] sprites = this.GetComponentsInChildren<SpriteRenderer>();

        foreach (Nostalgia.Map lawn in lawns)
        {
            if (b == true)
            {
                lawn.enabled = true;
            }
            else
            {
                lawn.enabled = false;
            }
        }

        foreach (ParticleSystem particle in particles)
        {
            if (b == true)
            {
                particle.Play();
            }
            else
            {
                // Particles are wiped only on the call from Start. Later hides just stop emission,
                // and particles already emitted play out.
                if (isParticleClear == true)
                {
                    particle.Clear();
                }
                particle.Stop();
            }
        }

        foreach (Light light in lights)
        {
            if (b == true)
            {
                light.enabled = true;
            }
            else
            {
                light.enabled = false;
            }
        }


        foreach (AudioSource sound in sounds)
        {
            if (b == true)
            {
                sound.enabled = true;
            }
            else
            {
                sound.enabled = false;
            }
        }


        foreach (SpriteRenderer sprite in sprites)
        {
            if (b == true)
            {
                sprite.enabled = true;
            }
            else
            {
                sprite.enabled = false;
            }
        }

        isActive = b;
    }
}
