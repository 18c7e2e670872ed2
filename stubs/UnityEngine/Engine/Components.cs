// Stand-in for the Unity engine (UnityEngine): built-in components (camera, colliders, animator, audio, line renderer) and immediate-mode GUI; nothing is drawn.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float depth;

		/// <summary>Screen and world coincide: nothing is drawn.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return position;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return position;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
	}

	public struct AnimatorStateInfo
	{
		internal string state;

		public bool IsName(string name)
		{
			return state == name;
		}
	}

	/// <summary>Keeps the state it was told to play; no animation runs.</summary>
	public class Animator : Behaviour
	{
		internal string state = "standby";
		public string lastTrigger;

		/// <summary>The state it was last told to play.</summary>
		public string current
		{
			get { return state; }
		}

		public void Play(string stateName)
		{
			state = stateName;
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			state = stateName;
		}

		public void SetTrigger(string name)
		{
			lastTrigger = name;
			state = name;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			return new AnimatorStateInfo { state = state };
		}
	}

	/// <summary>A sound by its name; there is no audio.</summary>
	public class AudioClip : Object
	{
	}

	/// <summary>Holds the clip it plays and at what volume; nothing is heard.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool mute;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class LineRenderer : Component
	{
		public bool enabled = true;
		public Vector3[] positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position)
		{
			if (index >= positions.Length)
				Array.Resize(ref positions, index + 1);
			positions[index] = position;
		}
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	/// <summary>Labels drawn in OnGUI are kept for the frame, so the start can show them.</summary>
	public static class GUI
	{
		public static string lastLabel;

		public static void Label(Rect position, string text, GUIStyle style)
		{
			lastLabel = text;
		}

		public static void Label(Rect position, string text)
		{
			lastLabel = text;
		}
	}
}
