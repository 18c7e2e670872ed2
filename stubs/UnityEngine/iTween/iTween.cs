// Stand-in for iTween: a scale tween sets the end scale at once; nothing is drawn.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeOutCubic,
		easeInCubic,
		easeOutBack,
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		target.transform.localScale = scale;
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		if (args.ContainsKey("scale"))
			target.transform.localScale = (Vector3)args["scale"];
	}
}
