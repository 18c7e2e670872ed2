/*
 * Holds a title's ID, name and the star threshold getTitleData compares against.
 */
using UnityEngine;

namespace BookGame
{
	public class TitleData
	{
		public int titleID;
		public string name;
		public int star;
		
	}
}
