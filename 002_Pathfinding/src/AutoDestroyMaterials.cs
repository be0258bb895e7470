/*
 * Destroys material instances together with the renderers that use them. In Start, the root copy
 * adds a non-root copy of itself to each object that has a Renderer, ParticleSystem or
 * SpriteRenderer, searching its own object and its children. Each copy then destroys its own
 * renderer's materials in its OnDestroy.
 */
using UnityEngine;

public class AutoDestroyMaterials : MonoBehaviour {
    [System.NonSerialized] public bool IsRoot = true;
    // Use this for initialization
    void Start () {
        if (IsRoot) {
            var renderers = GetComponentsInChildren<Renderer>();
            foreach (var r in renderers) {
                // IsRoot is cleared right after the copy is added, so the new copies do not add
                // further copies in their own Start.
                r.gameObject.AddComponent<AutoDestroyMaterials>().IsRoot = false;
            }

            var particleSystems = GetComponentsInChildren<ParticleSystem>();
            foreach (var ps in particleSystems) {
                ps.gameObject.AddComponent<AutoDestroyMaterials>().IsRoot = false;
            }
            
            var spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
            foreach (var sr in spriteRenderers) {
                sr.gameObject.AddComponent<AutoDestroyMaterials>().IsRoot = false;
            }
        }
	}

    void OnDestroy() {
        var renderer = GetComponent<Renderer>();
        if (renderer != null && renderer.materials != null) {
            foreach (var mat in renderer.materials) {
                DestroyImmediate(mat);
            }
        }

        var spriteRen = GetComponent<SpriteRenderer>();
        if (spriteRen != null && spriteRen.materials != null) {
            foreach (var mat in spriteRen.materials) {
                DestroyImmediate(mat);
            }
        }
    }
}
