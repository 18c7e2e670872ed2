// Stand-in for EasyTouch: the tap event and the swipe component; a tap is raised by the start.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
	public class Gesture
	{
		public GameObject pickedObject;
	}

	public static class EasyTouch
	{
		public delegate void SimpleTapHandler(Gesture gesture);

		public static event SimpleTapHandler On_SimpleTap;

		public static void Tap(GameObject picked)
		{
			if (On_SimpleTap != null)
				On_SimpleTap(new Gesture { pickedObject = picked });
		}
	}

	public class QuickSwipe : MonoBehaviour
	{
	}
}
