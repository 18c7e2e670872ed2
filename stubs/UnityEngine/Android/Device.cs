// Stand-in for the Android device: the activity's calls (IMEI, MAC, fingerprint reader), the JNI, the cameras. Installing, opening settings and intents are logged, not done.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// The device's settings, from the start's command line or environment, and the readers that
	/// wait for what is typed at its console.
	/// </summary>
	public static class Device
	{
		public static string imei = "860000000000001";
		public static string mac = "02:00:00:00:00:01";
		public static bool hasFinger = true;
		public static int sdkLevel = 28;
		public static List<WebCamDevice> cameras = new List<WebCamDevice>();
		/// <summary>The object the device's callbacks are sent to.</summary>
		public static string receiver = "GameManager";
		/// <summary>What the fingerprint reader is armed for ("getFinger" or "regFinger"), or null.</summary>
		public static string fingerRequest;
		public static readonly List<string> log = new List<string>();

		internal static void Log(string line)
		{
			log.Add(line);
			Debug.Log("device: " + line);
		}

		/// <summary>
		/// A finger on the reader: the reader answers the armed call with the finger it read, or
		/// with the failure typed as "-1|reason".
		/// </summary>
		public static bool Finger(string text)
		{
			if (fingerRequest == null)
				return false;
			string answer = text.StartsWith("-1|") ? text
				: fingerRequest == "regFinger" ? "0|" + text + "|" + text + "|" + text
				: "0|" + text;
			string method = fingerRequest;
			fingerRequest = null;
			GameObject.Find(receiver).SendMessage(method, answer);
			return true;
		}

		internal static object Activity(string method, object[] args)
		{
			switch (method)
			{
				case "GetImei":
					return imei;
				case "GetMac":
					return mac;
				case "CheckFinger":
					return hasFinger;
				case "GetFinger":
					fingerRequest = "getFinger";
					Log("fingerprint reader waiting");
					return null;
				case "RegFinger":
					fingerRequest = "regFinger";
					Log("fingerprint reader waiting to register");
					return null;
				case "getApplicationContext":
					return new AndroidJavaObject("android.content.Context");
				case "getPackageName":
					return "com.example.book";
				default:
					Log(method + "(" + string.Join(", ", args.Select(a => a == null ? "null" : a.ToString())) + ")");
					return null;
			}
		}
	}

	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;
		readonly object[] args;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			this.args = args;
		}

		object Invoke(string method, object[] callArgs)
		{
			if (className == "currentActivity" || className == "android.content.Context")
				return Device.Activity(method, callArgs);
			Device.Log(className + "." + method + "(" + string.Join(", ", callArgs) + ")");
			return null;
		}

		public void Call(string methodName, params object[] callArgs)
		{
			Invoke(methodName, callArgs);
		}

		public T Call<T>(string methodName, params object[] callArgs)
		{
			object r = Invoke(methodName, callArgs);
			if (r == null && typeof(T) == typeof(AndroidJavaObject))
				r = this;
			return r == null ? default(T) : (T)r;
		}

		public T CallStatic<T>(string methodName, params object[] callArgs)
		{
			Device.Log(className + "." + methodName + "(" + string.Join(", ", callArgs) + ")");
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(methodName) : default(T);
		}

		public T GetStatic<T>(string fieldName)
		{
			if (fieldName == "currentActivity")
				return (T)(object)new AndroidJavaObject("currentActivity");
			if (typeof(T) == typeof(string))
				return (T)(object)(className + "." + fieldName);
			return default(T);
		}

		public override string ToString()
		{
			return className + (args.Length > 0 ? "(" + string.Join(", ", args) + ")" : string.Empty);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}

	/// <summary>The SDK level is a setting; no other field is read.</summary>
	public static class AndroidJNI
	{
		public static IntPtr FindClass(string name)
		{
			return new IntPtr(1);
		}

		public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig)
		{
			return new IntPtr(2);
		}

		public static int GetStaticIntField(IntPtr clazz, IntPtr fieldID)
		{
			return Device.sdkLevel;
		}
	}

	public struct WebCamDevice
	{
		public string name;
		public bool isFrontFacing;
	}

	public class WebCamTexture : Texture
	{
		public static WebCamDevice[] devices
		{
			get { return Device.cameras.ToArray(); }
		}
	}
}
