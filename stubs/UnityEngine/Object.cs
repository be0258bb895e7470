// Stand-in for UnityEngine.Object, ScriptableObject and the engine's attributes.
using System;
using System.Linq;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		private static int s_NextInstanceID;
		internal int m_InstanceID = ++s_NextInstanceID;
		internal bool m_Destroyed;

		public string name { get; set; } = "";
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return m_InstanceID; }

		internal Object CloneRaw()
		{
			var copy = (Object)MemberwiseClone();
			copy.m_InstanceID = ++s_NextInstanceID;
			return copy;
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// A destroyed object compares equal to null, as in Unity.
		private static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }

		public override int GetHashCode() { return m_InstanceID; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }

		/// <summary>
		/// Ignores allowDestroyingAssets and destroys anything, unlike Unity, which refuses to
		/// destroy an asset unless that flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target) { Engine.DontDestroyOnLoad(target); }

		public static Object FindObjectOfType(Type type) { return Engine.FindObjectsOfType(type).FirstOrDefault(); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, null); }

		public static Object Instantiate(Object original, Transform parent) { return Engine.Instantiate(original, parent); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null); }

		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Instantiate(original, parent); }
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			// Names the instance after its type, unlike Unity, where a new ScriptableObject has an
			// empty name.
			so.name = type.Name;
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		/// <summary>
		/// The menu path is dropped; Unity keeps it in componentMenu.
		/// </summary>
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class HelpURLAttribute : Attribute
	{
		/// <summary>
		/// The URL is dropped; Unity keeps it in the URL property.
		/// </summary>
		public HelpURLAttribute(string url) { }
	}

	// Methods carrying it are called once when the program starts (Engine.Start).
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}
