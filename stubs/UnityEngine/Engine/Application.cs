// Stand-in for the Unity engine (UnityEngine): Application, Screen, Input, PlayerPrefs and the device's settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork,
	}

	public static class Application
	{
		static string dataFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "bookgame");

		/// <summary>The data folder the start sets; persistentDataPath and temporaryCachePath lie under it.</summary>
		public static string dataPath
		{
			get { return dataFolder; }
			// Unity's dataPath has no setter; here setting it also drops the cached prefs, so they
			// are read again from the new folder.
			set
			{
				dataFolder = value;
				PlayerPrefs.Reload();
			}
		}

		public static string persistentDataPath
		{
			get { return Folder("persistent"); }
		}

		public static string temporaryCachePath
		{
			get { return Folder("cache"); }
		}

		static string Folder(string name)
		{
			string path = System.IO.Path.Combine(dataFolder, name);
			Directory.CreateDirectory(path);
			return path;
		}

		/// <summary>The game was made for an Android device.</summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string version = "1.0.0";
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate = 30;
		public static bool isPlaying = true;

		public static void Quit()
		{
			// Unity ends the player here; this stub only sets Engine.quit, and nothing else stops.
			Engine.quit = true;
		}
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		public static string operatingSystem = "Android OS (stand-in)";
	}

	public static class QualitySettings
	{
		public static int level;

		public static void SetQualityLevel(int index)
		{
			level = index;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Home = 278,
		Menu = 319,
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static long frame = -1;
		public static bool multiTouchEnabled = true;
		static int touched;

		/// <summary>The start touches the screen (a click); it counts as a touch during the next frame.</summary>
		public static void Touch()
		{
			touched = 1;
			frame = Engine.frameCount + 1;
		}

		/// <summary>The start presses a key; it counts as pressed during the next frame.</summary>
		public static void Press(KeyCode key)
		{
			down.Add(key);
			// The expiry frame is shared, so a later Press or Touch keeps earlier keys and the
			// touch down as well, unlike Unity, where GetKeyDown holds only for the frame of each
			// press.
			frame = Engine.frameCount + 1;
		}

		static void Expire()
		{
			if (Engine.frameCount > frame)
			{
				down.Clear();
				touched = 0;
			}
		}

		public static bool GetKeyDown(KeyCode key)
		{
			Expire();
			return down.Contains(key);
		}

		public static bool anyKey
		{
			get
			{
				Expire();
				return down.Count > 0;
			}
		}

		public static int touchCount
		{
			get
			{
				Expire();
				return touched;
			}
		}
	}

	/// <summary>Kept in a file under Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string File
		{
			get { return System.IO.Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }
		}

		internal static void Reload()
		{
			values = null;
		}

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (System.IO.File.Exists(File))
						foreach (string line in System.IO.File.ReadAllLines(File))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0)
								values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
						}
				}
				return values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

		static string Unescape(string s)
		{
			System.Text.StringBuilder b = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					i++;
					b.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]);
				}
				else
					b.Append(s[i]);
			}
			return b.ToString();
		}

		public static void Save()
		{
			System.IO.File.WriteAllLines(File, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
		}

		static void Set(string key, string value)
		{
			Values[key] = value;
			// Unity writes prefs to disk on Save or at quit; here every set rewrites the whole
			// file at once.
			Save();
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out string v) ? v : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0)
		{
			return Values.TryGetValue(key, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
				Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}
	}
}
