/*
 * Queues parameterless callbacks to run on a later frame, driven by a hidden, persistent
 * GameObject created at startup. AddListener either forwards to an assigned override or adds to a
 * static event, which the next Update runs once and clears.
 */
using UnityEngine;


namespace Nostalgia {
    [AddComponentMenu("")]
    public class DelayCall : MonoBehaviour {

        public delegate void DelayCallFunction();
        /// <summary>
        /// The event is static, so listeners queued before the host exists still run once it starts
        /// updating.
        /// </summary>
        private static event DelayCallFunction _DelayCall;

        private static DelayCall _Instance;

        public static void AddListener(DelayCallFunction function) {
            if (overrideAddListener != null) {
                overrideAddListener(function);
            } else {
                _DelayCall += function;
            }
        }

        /// <summary>
        /// Called automatically on load. The null check stops repeated calls from creating a second
        /// host.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        public static void Initialize() {
            if (_Instance == null) {
                GameObject gameObject = new GameObject("DelayCall", typeof(DelayCall));
                gameObject.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(gameObject);
                _Instance = gameObject.GetComponent<DelayCall>();
            }
        }

        public delegate void OverrideAddListener(DelayCallFunction function);
        public static OverrideAddListener overrideAddListener;

        void Update() {
            if (_DelayCall != null) {
                // Listeners added during this invocation run on the next Update.
                DelayCallFunction call = _DelayCall;
                _DelayCall = null;
                call();
            }
        }
    }
}
