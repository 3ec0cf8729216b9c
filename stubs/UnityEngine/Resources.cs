// Stand-in for the Unity engine: UnityEngine.Resources and the asset types it loads. Text files are read
// from the Resources folder beside the assembly; art with no file is a blank placeholder named after the
// path; a prefab is an engine asset that is not written here, so it is null unless a test registered it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly string[] textExtensions = { ".txt", ".json", ".csv", ".bytes", ".xml" };
		private static Dictionary<string, Object> registered = new Dictionary<string, Object>();
		private static Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

		internal static void ResetAssets()
		{
			registered = new Dictionary<string, Object>();
			placeholders = new Dictionary<string, Object>();
		}

		/// <summary>
		/// Stand-in only: a test's own asset for a path, such as a prefab. A GameObject becomes an asset:
		/// it leaves the scene, gets no messages and is found by no search; its copies are active.
		/// </summary>
		public static void Register(string path, Object asset)
		{
			GameObject go = asset as GameObject;
			if (go != null)
			{
				go.isAsset = true;
				go.SetActiveSilently(true);
			}
			registered[Normalize(path)] = asset;
		}

		private static string Normalize(string path)
		{
			return path.Replace('\\', '/').Trim('/');
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type type)
		{
			path = Normalize(path);
			Object asset;
			if (registered.TryGetValue(path, out asset))
			{
				if (type.IsInstanceOfType(asset))
				{
					return asset;
				}
				if (asset is GameObject && typeof(Component).IsAssignableFrom(type))
				{
					return ((GameObject)asset).GetComponent(type);
				}
				return null;
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				foreach (string extension in textExtensions)
				{
					string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
					if (File.Exists(file))
					{
						return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
					}
				}
			}
			if (type == typeof(Sprite) || type == typeof(Texture) || type == typeof(Texture2D) || type == typeof(Material))
			{
				string key = type.Name + ":" + path;
				if (!placeholders.TryGetValue(key, out asset))
				{
					asset = (Object)Activator.CreateInstance(type, true);
					asset.name = Path.GetFileName(path);
					placeholders[key] = asset;
				}
				return asset;
			}
			return null;
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			ResourceRequest request = new ResourceRequest(Load<T>(path));
			EngineLoop.AtNextFrameStart(request.Finish);
			return request;
		}

		/// <summary>Every registered asset of the type under the folder; placeholders have no sheet, so no sprites.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string folder = Normalize(path) + "/";
			List<T> result = new List<T>();
			foreach (KeyValuePair<string, Object> pair in registered)
			{
				if (pair.Key.StartsWith(folder) && pair.Value is T)
				{
					result.Add((T)pair.Value);
				}
			}
			return result.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation operation = new AsyncOperation();
			EngineLoop.AtNextFrameStart(operation.Finish);
			return operation;
		}
	}

	public sealed class ResourceRequest : AsyncOperation
	{
		private readonly Object loaded;

		internal ResourceRequest(Object loaded)
		{
			this.loaded = loaded;
		}

		public Object asset
		{
			get { return loaded; }
		}
	}

	public class TextAsset : Object
	{
		private readonly string content;

		public TextAsset(string text)
		{
			content = text;
		}

		public string text
		{
			get { return content; }
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; protected set; } = 1;
		public virtual int height { get; protected set; } = 1;
	}

	public class Texture2D : Texture
	{
		internal Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public sealed class Sprite : Object
	{
		private Texture2D spriteTexture;

		internal Sprite()
		{
		}

		public Texture2D texture
		{
			get { return spriteTexture; }
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { spriteTexture = texture, name = texture != null ? texture.name : "" };
		}
	}

	public class Material : Object
	{
		internal Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
		}
	}
}
