// Stand-in for the Unity engine (UnityEngine): Resources, assets, asset bundles and WWW over real HTTP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text;
		public byte[] bytes;

		public TextAsset(string text)
		{
			this.text = text;
			bytes = Encoding.UTF8.GetBytes(text);
		}
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	/// <summary>Holds its size and bytes; nothing is drawn.</summary>
	public class Texture2D : Texture
	{
		public byte[] data = new byte[0];

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// The format and mip setting are dropped; only the size is kept.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
		{
		}

		/// <summary>Takes the picture's bytes; a PNG gives its size from its header.</summary>
		public bool LoadImage(byte[] bytes)
		{
			data = bytes ?? new byte[0];
			// Data that is not a PNG keeps the old size, and any non-empty bytes count as success,
			// whereas Unity also decodes JPEG and returns false for data it cannot decode.
			if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
			return data.Length > 0;
		}

		public void Apply()
		{
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset;
	}

	/// <summary>
	/// A file of that base name under the output's Resources/ is a TextAsset; a name no file holds is
	/// a blank placeholder prefab.
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type type)
		{
			if (loaded.TryGetValue(path, out Object o) && !o.destroyed)
				return o;
			string file = null;
			if (Directory.Exists(folder))
			{
				string name = path.Replace('\\', '/');
				file = Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
					.FirstOrDefault(f => Path.GetRelativePath(folder, f).Replace('\\', '/') is string rel
						&& (rel == name || Strip(rel) == name));
			}
			if (file != null)
				o = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			else if (type == typeof(TextAsset))
				return null;
			else
				o = Engine.Prefab(Path.GetFileName(path));
			loaded[path] = o;
			return o;
		}

		static string Strip(string rel)
		{
			int dot = rel.LastIndexOf('.');
			return dot > rel.LastIndexOf('/') ? rel.Substring(0, dot) : rel;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static ResourceRequest LoadAsync(string path)
		{
			// Loads at once, so the request is already done when returned; Unity loads in the
			// background.
			return new ResourceRequest { asset = Load(path) };
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Frees nothing and the operation reports done at once, unlike Unity, which unloads
			// unreferenced assets.
			return new AsyncOperation();
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset;
	}

	/// <summary>A text file naming the assets it holds, one a line.</summary>
	public class AssetBundle : Object
	{
		readonly List<string> names;

		internal AssetBundle(byte[] bytes)
		{
			names = Encoding.UTF8.GetString(bytes ?? new byte[0])
				.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
		}

		public Object mainAsset
		{
			get { return names.Count == 0 ? null : LoadAsset(names[0]); }
		}

		public Object LoadAsset(string name)
		{
			return names.Contains(name) ? Engine.Prefab(name) : null;
		}

		public Object LoadAsset(string name, Type type)
		{
			return LoadAsset(name);
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return LoadAsset(name) as T;
		}

		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			return new AssetBundleRequest { asset = LoadAsset(name) };
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
		}
	}

	public static class Caching
	{
		public static bool ready = true;

		internal static string Folder
		{
			get
			{
				string path = Path.Combine(Application.dataPath, "assetcache");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static bool ClearCache()
		{
			foreach (string f in Directory.GetFiles(Folder))
				File.Delete(f);
			return true;
		}
	}

	/// <summary>A real HTTP GET, done off the main thread and polled by the coroutine that waits for it.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		internal static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		public readonly string url;
		readonly Task<byte[]> task;
		string cacheFile;

		public WWW(string url)
		{
			this.url = url;
			task = Fetch(url);
		}

		WWW(string url, string cacheFile)
		{
			this.url = url;
			this.cacheFile = cacheFile;
			task = File.Exists(cacheFile) ? Task.FromResult(File.ReadAllBytes(cacheFile)) : Fetch(url);
		}

		internal static async Task<byte[]> Fetch(string url)
		{
			using (HttpResponseMessage r = await client.GetAsync(url).ConfigureAwait(false))
			{
				if (!r.IsSuccessStatusCode)
					throw new HttpRequestException((int)r.StatusCode + " " + r.ReasonPhrase);
				return await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
			}
		}

		/// <summary>Keeps one copy per url and version under the cache folder.</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			string key = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url))) + "." + version;
			return new WWW(url, Path.Combine(Caching.Folder, key));
		}

		public bool isDone
		{
			get { return task.IsCompleted; }
		}

		public override bool keepWaiting
		{
			get { return !task.IsCompleted; }
		}

		public float progress
		{
			// Jumps straight from 0 to 1; Unity reports the fraction downloaded so far.
			get { return task.IsCompleted ? 1f : 0f; }
		}

		public string error
		{
			get
			{
				if (!task.IsCompleted)
					return null;
				if (task.IsFaulted)
					return task.Exception.GetBaseException().Message;
				if (task.IsCanceled)
					return "timed out";
				if (cacheFile != null && !File.Exists(cacheFile))
					File.WriteAllBytes(cacheFile, task.Result);
				return null;
			}
		}

		public byte[] bytes
		{
			get { return error == null && task.IsCompleted ? task.Result : new byte[0]; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		public AssetBundle assetBundle
		{
			get { return error == null && task.IsCompleted ? new AssetBundle(task.Result) : null; }
		}

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(0, 0);
				t.LoadImage(bytes);
				return t;
			}
		}

		public void Dispose()
		{
		}
	}
}

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal byte[] bytes = new byte[0];

		public byte[] data
		{
			get { return bytes; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}
	}

	public class DownloadHandlerAssetBundle : DownloadHandler
	{
		public AssetBundle assetBundle
		{
			get { return new AssetBundle(bytes); }
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal Task task;

		public override bool isDone
		{
			get { return task.IsCompleted; }
		}
	}

	public class UnityWebRequest : IDisposable
	{
		public string url;
		public DownloadHandler downloadHandler = new DownloadHandler();
		public string error;
		Task task = Task.CompletedTask;

		public static UnityWebRequest Get(string url)
		{
			return new UnityWebRequest { url = url };
		}

		public static UnityWebRequest GetAssetBundle(string url)
		{
			return new UnityWebRequest { url = url, downloadHandler = new DownloadHandlerAssetBundle() };
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			task = Run();
			return new UnityWebRequestAsyncOperation { task = task };
		}

		async Task Run()
		{
			try
			{
				downloadHandler.bytes = await WWW.Fetch(url).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				error = e.GetBaseException().Message;
			}
		}

		public bool isDone
		{
			get { return task.IsCompleted; }
		}

		public void Dispose()
		{
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		/// <summary>The name of the scene the start builds.</summary>
		public static string activeScene = "start";

		public static Scene GetActiveScene()
		{
			return new Scene { name = activeScene };
		}
	}
}
