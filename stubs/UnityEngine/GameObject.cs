// Stand-in for the Unity engine: UnityEngine.GameObject.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal int sceneHandle;
		internal bool isAsset;
		private bool selfActive = true;
		private string objectTag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			sceneHandle = SceneManagement.SceneManager.ActiveHandle;
			// Unity gives a new object a plain Transform; in this stub every new object gets a
			// RectTransform.
			Attach(new RectTransform());
			EngineLoop.Register(this);
		}

		internal GameObject(string name, bool bare)
		{
			this.name = name;
			EngineLoop.Register(this);
		}

		public Transform transform { get; private set; }

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag
		{
			get { return objectTag; }
			// Any string is accepted here. Unity throws for a tag that is not defined in the
			// project's tag list.
			set { objectTag = value; }
		}

		public bool CompareTag(string otherTag)
		{
			return objectTag == otherTag;
		}

		public bool activeSelf
		{
			get { return selfActive; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = transform.parent;
				return selfActive && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		internal GameObject Root
		{
			get { return transform.parent == null ? this : transform.parent.gameObject.Root; }
		}

		/// <summary>A live object belongs to a scene: not an asset, not destroyed.</summary>
		internal bool IsLive
		{
			get { return !destroyed && !Root.isAsset; }
		}

		public SceneManagement.Scene scene
		{
			get { return new SceneManagement.Scene(Root.sceneHandle); }
		}

		internal void SetActiveSilently(bool value)
		{
			selfActive = value;
		}

		public void SetActive(bool value)
		{
			if (selfActive == value)
			{
				return;
			}
			if (!IsLive)
			{
				selfActive = value;
				return;
			}
			bool wasActive = activeInHierarchy;
			selfActive = value;
			bool nowActive = activeInHierarchy;
			if (wasActive && !nowActive)
			{
				EngineLoop.Deactivated(this);
			}
			else if (!wasActive && nowActive)
			{
				EngineLoop.Activated(this);
			}
		}

		internal void Attach(Component component)
		{
			component.owner = this;
			components.Add(component);
			if (component is Transform)
			{
				transform = (Transform)component;
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				// Unity's RequireComponent can name up to three types, but this stub's holds only
				// one, so only that one is added.
				foreach (Type requiredType in new[] { required.m_Type0 })
				{
					if (requiredType != null && GetComponent(requiredType) == null)
					{
						AddComponent(requiredType);
					}
				}
			}
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				return transform;
			}
			Component component = (Component)Activator.CreateInstance(componentType, true);
			ObjectCloner.InitSerializedFields(component);
			Attach(component);
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null && IsLive && activeInHierarchy)
			{
				EngineLoop.Wake(behaviour);
			}
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in components)
			{
				if (component is T && !component.destroyed)
				{
					return (T)(object)component;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in components)
			{
				if (type.IsInstanceOfType(component) && !component.destroyed)
				{
					return component;
				}
			}
			return null;
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] found = GetComponentsInChildren<T>(includeInactive);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> result = new List<T>();
			Collect(this, includeInactive, result);
			return result.ToArray();
		}

		private static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component component in go.components)
			{
				if (component is T && !component.destroyed)
				{
					result.Add((T)(object)component);
				}
			}
			foreach (Transform child in go.transform.children)
			{
				Collect(child.gameObject, includeInactive, result);
			}
		}

		/// <summary>Finds an active object by name, or by a path of names separated by '/'.</summary>
		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split('/');
			foreach (GameObject go in EngineLoop.LiveObjects())
			{
				if (!go.activeInHierarchy || go.name != path[path.Length - 1])
				{
					continue;
				}
				Transform t = go.transform;
				bool matches = true;
				for (int i = path.Length - 2; i >= 0 && matches; i--)
				{
					t = t.parent;
					matches = t != null && t.name == path[i];
				}
				if (matches && (!name.StartsWith("/") || t.parent == null))
				{
					return go;
				}
			}
			return null;
		}
	}
}
