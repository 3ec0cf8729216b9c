// Stand-in for the Unity engine: UnityEngine.SceneManagement. Scenes are engine assets that are not
// written here: loading one makes an empty scene of that name; unloading destroys its objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		private readonly int handle;

		internal Scene(int handle)
		{
			this.handle = handle;
		}

		internal int Handle
		{
			get { return handle; }
		}

		public string name
		{
			get
			{
				string sceneName;
				return SceneManager.names.TryGetValue(handle, out sceneName) ? sceneName : null;
			}
		}

		public bool isLoaded
		{
			get { return SceneManager.loaded.Contains(handle); }
		}

		public bool IsValid()
		{
			return SceneManager.names.ContainsKey(handle);
		}

		public GameObject[] GetRootGameObjects()
		{
			return EngineLoop.RootTransforms(handle).Select(t => t.gameObject).ToArray();
		}

		public override bool Equals(object other)
		{
			return other is Scene && ((Scene)other).handle == handle;
		}

		public override int GetHashCode()
		{
			return handle;
		}

		public static bool operator ==(Scene a, Scene b)
		{
			return a.handle == b.handle;
		}

		public static bool operator !=(Scene a, Scene b)
		{
			return a.handle != b.handle;
		}
	}

	public static class SceneManager
	{
		/// <summary>The scene Unity loads first: the one that holds the "Context View" with LevelMapRoot.</summary>
		internal const string FirstSceneName = "level-map";
		internal const int DontDestroyOnLoadHandle = -1;

		internal static Dictionary<int, string> names = new Dictionary<int, string>();
		internal static List<int> loaded = new List<int>();
		private static int nextHandle;
		private static int activeHandle;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;
		public static event Action<Scene, Scene> activeSceneChanged;

		static SceneManager()
		{
			ResetScenes();
		}

		internal static int ActiveHandle
		{
			get { return activeHandle; }
		}

		internal static void ResetScenes()
		{
			sceneLoaded = null;
			sceneUnloaded = null;
			activeSceneChanged = null;
			names = new Dictionary<int, string> { { DontDestroyOnLoadHandle, "DontDestroyOnLoad" } };
			loaded = new List<int>();
			nextHandle = 1;
			activeHandle = Create(FirstSceneName);
		}

		private static int Create(string sceneName)
		{
			int handle = nextHandle++;
			names[handle] = sceneName;
			loaded.Add(handle);
			return handle;
		}

		public static Scene GetActiveScene()
		{
			return new Scene(activeHandle);
		}

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded)
			{
				return false;
			}
			Scene previous = GetActiveScene();
			activeHandle = scene.Handle;
			if (previous != scene && activeSceneChanged != null)
			{
				activeSceneChanged(previous, scene);
			}
			return true;
		}

		/// <summary>The load completes at the start of the next frame, as in Unity.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			LoadSceneAsync(sceneName, mode);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			AsyncOperation operation = new AsyncOperation();
			EngineLoop.AtNextFrameStart(() =>
			{
				if (mode == LoadSceneMode.Single)
				{
					foreach (int handle in loaded.ToList())
					{
						// No sceneUnloaded is raised here for the scenes a Single load closes,
						// while Unity raises it for them.
						Unload(handle, false);
					}
				}
				// The new scene starts empty, while Unity fills a loaded scene with its saved
				// objects.
				Scene scene = new Scene(Create(sceneName));
				if (mode == LoadSceneMode.Single)
				{
					SetActiveScene(scene);
				}
				operation.Finish();
				if (sceneLoaded != null)
				{
					sceneLoaded(scene, mode);
				}
			});
			return operation;
		}

		/// <summary>Destroys the scene's objects at the start of the next frame and raises sceneUnloaded.</summary>
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			AsyncOperation operation = new AsyncOperation();
			int handle = scene.Handle;
			EngineLoop.AtNextFrameStart(() =>
			{
				// Even the last loaded scene is unloaded here, while Unity refuses to unload the
				// last loaded scene.
				if (loaded.Contains(handle))
				{
					Unload(handle, true);
				}
				operation.Finish();
			});
			return operation;
		}

		private static void Unload(int handle, bool raise)
		{
			foreach (GameObject go in EngineLoop.ObjectsOfScene(handle))
			{
				if (go.transform.parent == null)
				{
					EngineLoop.DestroyNow(go);
				}
			}
			loaded.Remove(handle);
			Scene scene = new Scene(handle);
			if (handle == activeHandle && loaded.Count > 0)
			{
				SetActiveScene(new Scene(loaded[0]));
			}
			if (raise && sceneUnloaded != null)
			{
				sceneUnloaded(scene);
			}
		}
	}
}
