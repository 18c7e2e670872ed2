/*
 * Holds one item row, filled by DataManager._loadItem except count.
 */
using UnityEngine;

namespace BookGame
{
	public class ItemData
	{
		public int itemID;
		public int type;
		public string name;
		public string desc;
		public string icon;
		public int price;
		public int max;
		public int title;

		public int count;
	}
}
