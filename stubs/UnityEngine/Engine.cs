// Stand-in for the Unity engine (UnityEngine): the object model, messages and frame loop the game's code uses.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}
	}
}
