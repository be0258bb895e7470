// Stand-in for UnityEngine.GameObject: components, activation and lookup by name or tag.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		// Stands for prefab or scene content that is not written: GetComponent<T> adds a missing T.
		internal bool m_IsPlaceholder;
		// A prefab or loaded asset: never updated nor found, only instantiated.
		internal bool m_IsAsset;
		internal int m_Scene;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_Scene = Engine.SceneForNewObject();
			m_IsAsset = Engine.CreatingAsset;
			Engine.AddComponentInternal(this, typeof(Transform));
			foreach (var type in components) AddComponent(type);
		}

		public Transform transform { get { return (Transform)m_Components[0]; } }

		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which throws a
		/// UnityException when a tag not defined in the tag manager is assigned.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public int layer { get; set; }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || m_IsAsset) return false;
				for (var t = transform; t != null; t = t.parent)
				{
					if (!t.gameObject.m_ActiveSelf) return false;
				}
				return true;
			}
		}

		public Scene scene { get { return new Scene(m_Scene); } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool before = activeInHierarchy;
			m_ActiveSelf = value;
			if (before != activeInHierarchy) Engine.ActivationChanged(this, !before);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public static GameObject Find(string name)
		{
			// A name with '/' is a path from a root object, as in Unity.
			if (name.Contains("/"))
			{
				string trimmed = name.TrimStart('/');
				int slash = trimmed.IndexOf('/');
				foreach (var root in Engine.LiveObjects().Where(o => o.transform.parent == null && o.name == trimmed.Substring(0, slash)))
				{
					var child = root.transform.Find(trimmed.Substring(slash + 1));
					if (child != null && child.gameObject.activeInHierarchy) return child.gameObject;
				}
				return null;
			}
			return Engine.LiveObjects().FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined gives null in this stub, unlike Unity, which throws a
			// UnityException.
			return Engine.LiveObjects().FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.LiveObjects().Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
		}

		public Component AddComponent(Type componentType) { return Engine.AddComponentInternal(this, componentType); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (var c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			}
			// An interface or abstract type asked of a placeholder stands for the one script that implements it.
			if (m_IsPlaceholder && (type.IsInterface || type.IsAbstract)) type = Engine.OnlyImplementation(type) ?? type;
			if (m_IsPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !m_Destroyed)
			{
				return Engine.AddPlaceholderComponent(this, type);
			}
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public bool TryGetComponent<T>(out T component)
		{
			component = GetComponent<T>();
			return component != null;
		}

		public T[] GetComponents<T>() { return m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray(); }

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponents<T>());
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var result = new List<T>();
			Collect(this, includeInactive, result);
			return result.ToArray();
		}

		private static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
		{
			if (!includeInactive && !go.activeInHierarchy && !go.m_IsAsset) return;
			result.AddRange(go.GetComponents<T>());
			foreach (var child in go.transform.m_Children.ToArray()) Collect(child.gameObject, includeInactive, result);
		}

		public T GetComponentInParent<T>()
		{
			// This walk checks no activation state, unlike Unity's GetComponentInParent, which by
			// default skips components on inactive game objects.
			for (var t = transform; t != null; t = t.parent)
			{
				var found = t.gameObject.GetComponents<T>();
				if (found.Length > 0) return found[0];
			}
			return default(T);
		}
	}
}
