/*
 * Draws a chunk's geometry as a UI graphic: the mesh is built by the linked chunk and tinted with
 * the graphic's color, and the texture comes from the material when it has one.
 */
using Nostalgia;
using UnityEngine;
using UnityEngine.UI;

namespace Nostalgia {

    [AddComponentMenu("")]
    public class ChunkGraphic : MaskableGraphic {

        [SerializeField]
        private Chunk _Chunk;

        public override Texture mainTexture {
            get {
                if (material != null && material.mainTexture != null) {
                    return material.mainTexture;
                }

                return base.mainTexture;
            }
        }

        protected override void OnEnable() {
            base.OnEnable();
            // This runs on every enable, so the chunk graphic never receives UI raycasts.
            raycastTarget = false;
        }

        protected override void OnPopulateMesh(VertexHelper vh) {
            _Chunk.PopulateMesh(vh, color);
        }

        internal static ChunkGraphic Create(Chunk chunk) {
            ChunkGraphic chunkGraphic = chunk.gameObject.AddComponent<ChunkGraphic>();
            chunkGraphic._Chunk = chunk;
            return chunkGraphic;
        }
    }
}
