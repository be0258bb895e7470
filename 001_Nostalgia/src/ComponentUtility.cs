/*
 * Routes component creation, destruction, undo, dirty-marking and asset calls through optional
 * delegates that editor code can assign, and falls back to plain runtime calls when they are
 * unset. Most of these hooks fire only while an InEditorScope is open; the scope sets the shared
 * _InEditor flag and restores its earlier value on close, so scopes can nest. The copy/paste,
 * wireframe and undo-group wrappers check only whether their delegate is set, and SetDirty checks
 * only for the editor. Without hooks, the undo and asset calls do nothing, ValidatePasteMapValues
 * returns false and GetCurrentGroup returns 0.
 */
using System;
using UnityEngine;

namespace Nostalgia {

    public static class ComponentUtility {

        /// <summary>
        /// Each delegate type is paired with a static field that stays null until it is assigned
        /// elsewhere. A null field makes the matching wrapper fall back or do nothing.
        /// </summary>
        public delegate void EditorDestroyObjectImmediate(UnityEngine.Object obj);
        public static EditorDestroyObjectImmediate editorDestroyObjectImmediate = null;

        public delegate void EditorRecordObject(UnityEngine.Object obj, string name);
        public static EditorRecordObject editorRecordObject = null;

        public delegate void EditorRegisterCreatedObjectUndo(UnityEngine.Object obj, string name);
        public static EditorRegisterCreatedObjectUndo editorRegisterCreatedObjectUndo = null;

        public delegate void EditorRegisterCompleteObjectUndo(UnityEngine.Object obj, string name);
        public static EditorRegisterCompleteObjectUndo editorRegisterCompleteObjectUndo = null;

        public delegate void EditorRegisterCompleteObjectsUndo(UnityEngine.Object[] obj, string name);
        public static EditorRegisterCompleteObjectsUndo editorRegisterCompleteObjectsUndo = null;

        public delegate void EditorAddObjectToAsset(UnityEngine.Object objectToAdd, UnityEngine.Object assetObject);
        public static EditorAddObjectToAsset editorAddObjectToAsset = null;

        public delegate void EditorSetDirty(UnityEngine.Object obj);
        public static EditorSetDirty editorSetDirty = null;

        public delegate void EditorSetSelectedWireframeHidden(Renderer renderer, bool enabled);
        public static EditorSetSelectedWireframeHidden editorSetSelectedWireframeHidden = null;

        public delegate Component EditorAddComponent(GameObject gameObject, Type type);
        public static EditorAddComponent editorAddComponent = null;

        public delegate void EditorCopyMap(Map source);
        public static EditorCopyMap editorCopyMap = null;

        public delegate void EditorPasteMapValues(Map map);
        public static EditorPasteMapValues editorPasteMapValues = null;

        public delegate bool EditorValidatePasteMapValues();
        public static EditorValidatePasteMapValues editorValidatePasteMapValues = null;

        public delegate void EditorIncrementCurrentGroup();
        public static EditorIncrementCurrentGroup editorIncrementCurrentGroup = null;

        public delegate void EditorSetCurrentGroupName(string name);
        public static EditorSetCurrentGroupName editorSetCurrentGroupName = null;

        public delegate int EditorGetCurrentGroup();
        public static EditorGetCurrentGroup editorGetCurrentGroup = null;

        public delegate void EditorCollapseUndoOperations(int groupIndex);
        public static EditorCollapseUndoOperations editorCollapseUndoOperations = null;

        /// <summary>
        /// GUI.Scope calls CloseScope when disposed, for example at the end of a using block. That
        /// restores the previous flag, so closing an inner scope leaves an outer scope still
        /// active.
        /// </summary>
        public class InEditorScope : GUI.Scope {
            private bool _OldInEditor;

            public InEditorScope() {
                _OldInEditor = _InEditor;
                _InEditor = true;
            }

            protected override void CloseScope() {
                _InEditor = _OldInEditor;
            }
        }

        /// <summary>
        /// This flag is static and shared by all callers. It starts false, so the scope-gated hooks
        /// are bypassed until a scope is opened.
        /// </summary>
        private static bool _InEditor;

        public static bool inEditor {
            get {
                return _InEditor;
            }
        }

        /// <summary>
        /// In the editor, inside a scope and with editorAddComponent set, the delegate creates the
        /// component. In a build, or outside a scope, GameObject.AddComponent is called directly.
        /// </summary>
        public static Component AddComponent(GameObject gameObject, Type type) {
            if (Application.isEditor && _InEditor && editorAddComponent != null) {
                return editorAddComponent(gameObject, type);
            }

            return gameObject.AddComponent(type);
        }

        /// <summary>
        /// The generic parameter named Type hides System.Type within this method. The as-cast
        /// yields null if the returned component is not of that type.
        /// </summary>
        public static Type AddComponent<Type>(GameObject gameObject) where Type : Component {
            return AddComponent(gameObject, typeof(Type)) as Type;
        }

        /// <summary>
        /// There are three cases. Inside a scope with a hook set, the editor hook is used. In edit
        /// mode outside a scope, the object is destroyed immediately. Otherwise, during play or in
        /// builds, it uses deferred Destroy.
        /// </summary>
        public static void Destroy(UnityEngine.Object obj) {
            if (Application.isEditor && _InEditor && editorDestroyObjectImmediate != null) {
                editorDestroyObjectImmediate(obj);
            } else if (Application.isEditor && !Application.isPlaying) {
                UnityEngine.Object.DestroyImmediate(obj);
            } else {
                UnityEngine.Object.Destroy(obj);
            }
        }

        /// <summary>
        /// Unlike Destroy, this never uses the editor hook. It destroys immediately in the editor
        /// when inside a scope or when not playing. Otherwise, including in every build, it falls
        /// back to deferred Destroy.
        /// </summary>
        public static void DestroyImmediate(UnityEngine.Object obj) {
            if (Application.isEditor && (_InEditor || !Application.isPlaying)) {
                UnityEngine.Object.DestroyImmediate(obj);
            } else {
                UnityEngine.Object.Destroy(obj);
            }
        }

        /// <summary>
        /// Recording is skipped outside the editor, outside a scope or with no hook, so callers can
        /// invoke it unconditionally.
        /// </summary>
        public static void RecordObject(UnityEngine.Object objectToUndo, string name) {
            if (Application.isEditor && _InEditor && editorRecordObject != null) {
                editorRecordObject(objectToUndo, name);
            }
        }

        public static void RegisterCreatedObjectUndo(UnityEngine.Object obj, string name) {
            if (Application.isEditor && _InEditor && editorRegisterCreatedObjectUndo != null) {
                editorRegisterCreatedObjectUndo(obj, name);
            }
        }

        public static void RegisterCompleteObjectUndo(UnityEngine.Object obj, string name) {
            if (Application.isEditor && _InEditor && editorRegisterCompleteObjectUndo != null) {
                editorRegisterCompleteObjectUndo(obj, name);
            }
        }

        public static void RegisterCompleteObjectsUndo(UnityEngine.Object[] objs, string name) {
            if (Application.isEditor && _InEditor && editorRegisterCompleteObjectsUndo != null) {
                editorRegisterCompleteObjectsUndo(objs, name);
            }
        }

        public static void AddObjectToAsset(UnityEngine.Object objectToAdd, UnityEngine.Object assetObject) {
            if (Application.isEditor && _InEditor && editorAddObjectToAsset != null) {
                editorAddObjectToAsset(objectToAdd, assetObject);
            }
        }

        /// <summary>
        /// Unlike the undo wrappers, this does not need an open scope. A null object is filtered
        /// out before it reaches the hook.
        /// </summary>
        public static void SetDirty(UnityEngine.Object obj) {
            if (Application.isEditor && editorSetDirty != null && obj != null) {
                editorSetDirty(obj);
            }
        }

        public static void SetSelectedWireframeHidden(Renderer renderer, bool enabled) {
            if (editorSetSelectedWireframeHidden != null) {
                editorSetSelectedWireframeHidden(renderer, enabled);
            }
        }

        public static void CopyMap(Map source) {
            if (editorCopyMap != null) {
                editorCopyMap(source);
            }
        }

        /// <summary>
        /// Returns false when no hook is assigned, so pasting is reported as unavailable.
        /// </summary>
        public static bool ValidatePasteMapValues() {
            if (editorValidatePasteMapValues != null) {
                return editorValidatePasteMapValues();
            }

            return false;
        }

        public static void PasteMapValues(Map map) {
            if (editorPasteMapValues != null) {
                editorPasteMapValues(map);
            }
        }

        /// <summary>
        /// Unity's overloaded != treats destroyed objects as null. Beyond that, only MonoBehaviour
        /// and ScriptableObject instances count as valid.
        /// </summary>
        public static bool IsValidObject(UnityEngine.Object obj) {
            return obj != null && (obj is MonoBehaviour || obj is ScriptableObject);
        }

        /// <summary>
        /// The cast to object bypasses Unity's overloaded null check. A destroyed object therefore
        /// still counts as existing while its instance ID is nonzero.
        /// </summary>
        public static bool IsExistObject(UnityEngine.Object obj) {
            return (object)obj != null && obj.GetInstanceID() != 0;
        }

        /// <summary>
        /// True for a reference that exists but fails IsValidObject. Examples are a destroyed
        /// MonoBehaviour or a live GameObject, since a GameObject is neither of the accepted types.
        /// </summary>
        public static bool IsMissingObject(UnityEngine.Object obj) {
            return !IsValidObject(obj) && IsExistObject(obj);
        }

        public static void IncrementCurrentGroup() {
            if (editorIncrementCurrentGroup != null) {
                editorIncrementCurrentGroup();
            }
        }

        public static void SetCurrentGroupName(string name) {
            if (editorSetCurrentGroupName != null) {
                editorSetCurrentGroupName(name);
            }
        }

        /// <summary>
        /// Returns 0 when no hook is set. The group index is meant to be passed later to
        /// CollapseUndoOperations.
        /// </summary>
        public static int GetCurrentGroup() {
            if (editorGetCurrentGroup != null) {
                int group = editorGetCurrentGroup();
                return group;
            }

            return 0;
        }

        public static void CollapseUndoOperations(int groupIndex) {
            if (editorCollapseUndoOperations != null) {
                editorCollapseUndoOperations(groupIndex);
            }
        }
    }
}
