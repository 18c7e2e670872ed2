// Stand-in for NGUI's tweens and typewriter effect: the value moves over the tween's time on the loop's clock, then the callbacks run.
using System.Collections.Generic;
using UnityEngine;

public class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut,
	}

	public Method method = Method.Linear;
	public float duration = 1f;
	public float delay;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	protected float factor;

	protected virtual void OnUpdate(float t)
	{
	}

	void Update()
	{
		factor += duration <= 0 ? 1f : Time.deltaTime / duration;
		if (factor >= 1f)
		{
			factor = 1f;
			OnUpdate(1f);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else
			OnUpdate(factor);
	}

	public void ResetToBeginning()
	{
		factor = 0;
		OnUpdate(0);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace;

	protected override void OnUpdate(float t)
	{
		Vector3 v = from + (to - from) * t;
		if (worldSpace)
			transform.position = v;
		else
			transform.localPosition = v;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		return Begin(go, duration, pos, false);
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
	{
		TweenPosition tp = go.GetComponent<TweenPosition>();
		tp.worldSpace = worldSpace;
		tp.from = worldSpace ? go.transform.position : go.transform.localPosition;
		tp.to = pos;
		tp.duration = duration;
		tp.factor = 0;
		tp.enabled = true;
		return tp;
	}
}

/// <summary>Shows a label's text a few characters a second; the label holds the whole text throughout.</summary>
public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	public void ResetToBeginning()
	{
	}

	/// <summary>Starts again with a new text for the label.</summary>
	public void ResetToBeginning(string text)
	{
		GetComponent<UILabel>().text = text;
	}
}
