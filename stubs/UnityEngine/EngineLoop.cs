// Stand-in for the Unity engine: the frame loop that Unity runs (stand-in only, no Unity API).
// It keeps the live objects, sends the MonoBehaviour messages by name, steps coroutines and timed
// invokes, raises Advance for the tweens and animations of the other stand-ins, and destroys objects
// at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		private sealed class TimedInvoke
		{
			public MonoBehaviour owner;
			public string methodName;
			public float due;
			public float repeatRate;
			public int frame;
		}

		private static List<GameObject> objects = new List<GameObject>();
		private static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static List<Coroutine> coroutines = new List<Coroutine>();
		private static List<TimedInvoke> invokes = new List<TimedInvoke>();
		private static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		private static List<Action> pendingFrameStart = new List<Action>();
		private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		/// <summary>Raised each frame after Update and the coroutines with the frame's scaled delta time.</summary>
		public static event Action<float> Advance;

		/// <summary>Raised by Reset so that stand-ins with static state clear it.</summary>
		public static event Action Resetting;

		/// <summary>Exceptions that scripts threw inside the loop (Unity logs them and goes on).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		/// <summary>
		/// Runs one frame of the given length in seconds. Behaviours made during the frame's updates
		/// start before LateUpdate, as Unity's delayed Start calls do.
		/// </summary>
		public static void Frame(float deltaTime)
		{
			Time.frameCount++;
			// Unity caps Time.deltaTime at Time.maximumDeltaTime. No cap is applied here, so a
			// long frame passes whole into the time, into WaitForSeconds and into the invoke
			// timers.
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;

			List<Action> starts = pendingFrameStart;
			pendingFrameStart = new List<Action>();
			foreach (Action action in starts)
			{
				Guard(action);
			}

			StartNewBehaviours();
			// Here each running behaviour gets one FixedUpdate just before its own Update, once
			// every frame. Unity runs FixedUpdate on its fixed timestep, zero or more times a
			// frame, for all behaviours before any Update.
			foreach (MonoBehaviour behaviour in Running())
			{
				SendMessage(behaviour, "FixedUpdate");
				if (Running(behaviour)) SendMessage(behaviour, "Update");
			}
			StepCoroutines(false);
			RunInvokes();
			if (Advance != null)
			{
				Guard(() => Advance(Time.deltaTime));
			}
			StartNewBehaviours();
			foreach (MonoBehaviour behaviour in Running())
			{
				SendMessage(behaviour, "LateUpdate");
			}
			StepCoroutines(true);
			ProcessDestroys();
		}

		/// <summary>Runs frames of 1/30 s for the given simulated seconds.</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds * 30f - 0.0001f);
			for (int i = 0; i < frames; i++)
			{
				Frame(1f / 30f);
			}
		}

		/// <summary>Forgets every object, scene, coroutine and timer and resets the time, as a new run.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component component in go.components)
				{
					component.destroyed = true;
				}
			}
			objects = new List<GameObject>();
			behaviours = new List<MonoBehaviour>();
			coroutines = new List<Coroutine>();
			invokes = new List<TimedInvoke>();
			pendingDestroys = new List<KeyValuePair<Object, float>>();
			pendingFrameStart = new List<Action>();
			Exceptions.Clear();
			Time.time = 0f;
			Time.deltaTime = 0f;
			Time.timeScale = 1f;
			Time.frameCount = 0;
			Time.timeSinceLevelLoad = 0f;
			SceneManagement.SceneManager.ResetScenes();
			Resources.ResetAssets();
			if (Resetting != null)
			{
				Resetting();
			}
		}

		/// <summary>Sends OnApplicationPause(paused) to every running behaviour, as the device does.</summary>
		public static void SetApplicationPaused(bool paused)
		{
			foreach (MonoBehaviour behaviour in Running())
			{
				SendMessage(behaviour, "OnApplicationPause", paused);
			}
		}

		internal static void Report(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null)
			{
				e = e.InnerException;
			}
			Exceptions.Add(e);
			Console.Error.WriteLine(e);
		}

		private static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Report(e);
			}
		}

		internal static void AtNextFrameStart(Action action)
		{
			pendingFrameStart.Add(action);
		}

		// ---- objects ----

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			return objects.Where(go => go.IsLive).ToList();
		}

		internal static IEnumerable<Object> FindLive(Type type, bool firstOnly)
		{
			foreach (GameObject go in objects.ToList())
			{
				if (!go.IsLive || !go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					yield return go;
				}
				foreach (Component component in go.components.ToList())
				{
					if (type.IsInstanceOfType(component) && !component.destroyed)
					{
						yield return component;
					}
				}
			}
		}

		internal static List<Transform> RootTransforms(int sceneHandle)
		{
			return objects.Where(go => go.IsLive && go.transform.parent == null && go.sceneHandle == sceneHandle)
				.Select(go => go.transform).ToList();
		}

		internal static List<GameObject> ObjectsOfScene(int sceneHandle)
		{
			return objects.Where(go => go.IsLive && go.Root.sceneHandle == sceneHandle).ToList();
		}

		// ---- messages ----

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo method;
			if (!methodCache.TryGetValue(key, out method))
			{
				for (Type t = type; t != null && method == null; t = t.BaseType)
				{
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				}
				methodCache[key] = method;
			}
			return method;
		}

		internal static void SendMessage(MonoBehaviour behaviour, string message, object argument = null)
		{
			MethodInfo method = FindMethod(behaviour.GetType(), message);
			if (method == null)
			{
				return;
			}
			try
			{
				object[] args = method.GetParameters().Length == 0 ? new object[0] : new object[] { argument };
				object result = method.Invoke(behaviour, args);
				// Here any message whose method returns an IEnumerator runs as a coroutine. Unity
				// allows this for Start and some event messages, but not for Awake or Update.
				if (result is IEnumerator)
				{
					StartCoroutine(behaviour, (IEnumerator)result, message);
				}
			}
			catch (Exception e)
			{
				Report(e);
			}
		}

		private static bool Running(MonoBehaviour behaviour)
		{
			return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.IsLive && behaviour.gameObject.activeInHierarchy;
		}

		private static List<MonoBehaviour> Running()
		{
			return behaviours.Where(b => b.started && Running(b)).ToList();
		}

		/// <summary>Awake, then OnEnable, for a behaviour of an active object.</summary>
		internal static void Wake(MonoBehaviour behaviour)
		{
			if (!behaviour.awoken)
			{
				behaviour.awoken = true;
				behaviours.Add(behaviour);
				SendMessage(behaviour, "Awake");
			}
			if (behaviour.enabled && !behaviour.destroyed)
			{
				SendMessage(behaviour, "OnEnable");
			}
		}

		private static void StartNewBehaviours()
		{
			List<MonoBehaviour> pending;
			while ((pending = behaviours.Where(b => !b.started && Running(b)).ToList()).Count > 0)
			{
				foreach (MonoBehaviour behaviour in pending)
				{
					if (!behaviour.started && Running(behaviour))
					{
						behaviour.started = true;
						SendMessage(behaviour, "Start");
					}
				}
			}
		}

		private static IEnumerable<MonoBehaviour> BehavioursUnder(GameObject go)
		{
			List<MonoBehaviour> result = new List<MonoBehaviour>();
			foreach (Component component in go.components.ToList())
			{
				if (component is MonoBehaviour && !component.destroyed) result.Add((MonoBehaviour)component);
			}
			foreach (Transform child in go.transform.children.ToList())
			{
				if (child.gameObject.activeSelf) result.AddRange(BehavioursUnder(child.gameObject));
			}
			return result;
		}

		internal static void Activated(GameObject go)
		{
			foreach (MonoBehaviour behaviour in BehavioursUnder(go))
			{
				if (behaviour.owner.activeInHierarchy)
				{
					Wake(behaviour);
				}
			}
		}

		internal static void Deactivated(GameObject go)
		{
			foreach (MonoBehaviour behaviour in BehavioursUnder(go))
			{
				StopCoroutines(behaviour, c => true);
				if (behaviour.awoken && behaviour.enabled)
				{
					SendMessage(behaviour, "OnDisable");
				}
			}
		}

		// ---- coroutines and invokes ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				return null;
			}
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Console.Error.WriteLine("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(owner, routine, methodName);
			coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine coroutine in coroutines)
			{
				if (coroutine.owner == (object)owner && match(coroutine))
				{
					coroutine.done = true;
				}
			}
		}

		private static void StepCoroutines(bool endOfFrame)
		{
			bool stepped = true;
			while (stepped)
			{
				stepped = false;
				foreach (Coroutine coroutine in coroutines.ToList())
				{
					if (coroutine.owner.destroyed)
					{
						coroutine.done = true;
					}
					if (coroutine.IsReady(endOfFrame))
					{
						coroutine.Step();
						stepped = stepped || endOfFrame == false && coroutine.done;
					}
				}
				coroutines.RemoveAll(c => c.done);
				if (endOfFrame)
				{
					break;
				}
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
		{
			invokes.Add(new TimedInvoke { owner = owner, methodName = methodName, due = Time.time + time, repeatRate = repeatRate, frame = Time.frameCount });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string methodName)
		{
			invokes.RemoveAll(i => i.owner == (object)owner && (methodName == null || i.methodName == methodName));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string methodName)
		{
			return invokes.Any(i => i.owner == (object)owner && i.methodName == methodName);
		}

		private static void RunInvokes()
		{
			foreach (TimedInvoke invoke in invokes.ToList())
			{
				if (!invokes.Contains(invoke) || invoke.frame >= Time.frameCount || Time.time < invoke.due)
				{
					continue;
				}
				if (invoke.owner.destroyed)
				{
					invokes.Remove(invoke);
					continue;
				}
				if (!invoke.owner.gameObject.activeInHierarchy)
				{
					continue;
				}
				if (invoke.repeatRate > 0f)
				{
					invoke.due += invoke.repeatRate;
				}
				else
				{
					invokes.Remove(invoke);
				}
				SendMessage(invoke.owner, invoke.methodName);
			}
		}

		// ---- destroying ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		private static void ProcessDestroys()
		{
			List<KeyValuePair<Object, float>> due = pendingDestroys.Where(p => p.Value <= Time.time).ToList();
			pendingDestroys.RemoveAll(p => p.Value <= Time.time);
			foreach (KeyValuePair<Object, float> pair in due)
			{
				if (!pair.Key.destroyed)
				{
					DestroyNow(pair.Key);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToList())
				{
					DestroyNow(child.gameObject);
				}
				bool active = go.IsLive && go.activeInHierarchy;
				foreach (Component component in go.components.ToList())
				{
					DestroyComponent(component, active);
				}
				go.destroyed = true;
				Transform parent = go.transform.parent;
				if (parent != null)
				{
					parent.children.Remove(go.transform);
				}
				objects.Remove(go);
			}
			else if (obj is Component && !(obj is Transform))
			{
				Component component = (Component)obj;
				DestroyComponent(component, component.gameObject.IsLive && component.gameObject.activeInHierarchy);
				component.gameObject.components.Remove(component);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		private static void DestroyComponent(Component component, bool active)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null && behaviour.awoken)
			{
				if (active && behaviour.enabled)
				{
					SendMessage(behaviour, "OnDisable");
				}
				SendMessage(behaviour, "OnDestroy");
				StopCoroutines(behaviour, c => true);
				CancelInvokes(behaviour, null);
				behaviours.Remove(behaviour);
			}
			component.destroyed = true;
		}
	}
}
