// Stand-in for the Unity engine: what Object.Instantiate does. It copies a GameObject with its children
// and components and their serialized fields, references into the copied tree pointing into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class ObjectCloner
	{
		private static readonly HashSet<Type> engineBases = new HashSet<Type>
		{
			typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(GameObject)
		};

		internal static Object CloneAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<Object, Object>());
			copy.name = original.name + "(Clone)";
			return copy;
		}

		internal static Dictionary<Object, Object> CloneTree(GameObject source, Transform parent, bool worldPositionStays)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			GameObject copy = CreateCopies(source, map);
			foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
			{
				if (pair.Key is Component)
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			copy.name = source.name + "(Clone)";
			copy.SetActiveSilently(false);
			copy.transform.SetParent(parent, worldPositionStays);
			if (parent == null)
			{
				copy.sceneHandle = SceneManagement.SceneManager.ActiveHandle;
			}
			if (source.activeSelf)
			{
				copy.SetActive(true);
			}
			return map;
		}

		private static GameObject CreateCopies(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, true);
			copy.Attach((Transform)Activator.CreateInstance(source.transform.GetType(), true));
			copy.tag = source.tag;
			copy.SetActiveSilently(source.activeSelf);
			map[source] = copy;
			foreach (Component component in source.components)
			{
				if (component.destroyed)
				{
					continue;
				}
				Component componentCopy = component is Transform ? copy.transform : (Component)Activator.CreateInstance(component.GetType(), true);
				if (!(component is Transform))
				{
					copy.Attach(componentCopy);
				}
				if (component is Behaviour)
				{
					((Behaviour)componentCopy).enabled = ((Behaviour)component).enabled;
				}
				map[component] = componentCopy;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CreateCopies(child.gameObject, map);
				childCopy.transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		private static bool IsEngineState(Type type)
		{
			string ns = type.Namespace ?? "";
			return ns == "UnityEngine" || ns.StartsWith("UnityEngine.") || ns == "TMPro" || ns == "Spine" || ns.StartsWith("Spine.");
		}

		/// <summary>
		/// Serialized fields, as Unity copies them: public or [SerializeField], not static, not
		/// [NonSerialized]. The stand-ins' own components keep their state in private fields: all are copied.
		/// </summary>
		private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			for (Type type = source.GetType(); type != null && !engineBases.Contains(type) && type != typeof(object); type = type.BaseType)
			{
				bool engineState = IsEngineState(type);
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsInitOnly && !engineState || field.IsNotSerialized || typeof(Delegate).IsAssignableFrom(field.FieldType))
					{
						continue;
					}
					if (!engineState && !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
					{
						continue;
					}
					if (type == typeof(Transform) && !field.IsPublic)
					{
						continue;
					}
					field.SetValue(target, CopyValue(field.GetValue(source), map, engineState));
				}
			}
		}

		/// <summary>
		/// What Unity's serializer gives a new component: serialized strings, arrays, lists and
		/// serializable classes are empty rather than null.
		/// </summary>
		internal static void InitSerializedFields(object target)
		{
			for (Type type = target.GetType(); type != null && !engineBases.Contains(type) && !IsEngineState(type); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsInitOnly || field.IsNotSerialized || field.GetValue(target) != null
						|| !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
					{
						continue;
					}
					Type fieldType = field.FieldType;
					if (fieldType == typeof(string))
					{
						field.SetValue(target, "");
					}
					else if (fieldType.IsArray)
					{
						field.SetValue(target, Array.CreateInstance(fieldType.GetElementType(), 0));
					}
					else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
					{
						field.SetValue(target, Activator.CreateInstance(fieldType));
					}
					else if (fieldType.IsClass && (fieldType.Attributes & TypeAttributes.Serializable) != 0 && !fieldType.IsAbstract && !typeof(Object).IsAssignableFrom(fieldType)
						&& !typeof(Delegate).IsAssignableFrom(fieldType) && fieldType.GetConstructor(Type.EmptyTypes) != null)
					{
						field.SetValue(target, Activator.CreateInstance(fieldType));
					}
				}
			}
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map, bool engineState)
		{
			if (value == null)
			{
				return null;
			}
			Object unityObject = value as Object;
			if (!ReferenceEquals(unityObject, null))
			{
				Object mapped;
				return map.TryGetValue(unityObject, out mapped) ? mapped : value;
			}
			Type type = value.GetType();
			if (type.IsArray)
			{
				Array array = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map, engineState), i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					list.Add(CopyValue(item, map, engineState));
				}
				return list;
			}
			if (!engineState && type.IsClass && type != typeof(string) && (type.Attributes & TypeAttributes.Serializable) != 0)
			{
				object copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}

		private sealed class ReferenceComparer : IEqualityComparer<Object>
		{
			public static readonly ReferenceComparer Instance = new ReferenceComparer();

			public bool Equals(Object a, Object b)
			{
				return ReferenceEquals(a, b);
			}

			public int GetHashCode(Object o)
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
			}
		}
	}
}
