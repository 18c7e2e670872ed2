// Stand-in for Unity's UI module (UnityEngine.UI): the game imports the namespace and uses none of it.
namespace UnityEngine.UI
{
	internal static class Module
	{
	}
}
