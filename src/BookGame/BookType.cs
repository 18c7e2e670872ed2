/*
 * Plain holders: BookDate pairs an id with bytes, and BookType pairs a name with a number.
 */
using UnityEngine;

namespace BookGame
{
	public class BookDate
	{
		public int id;
		public byte[] data;
	}

	public class BookType {
		public string name = string.Empty;
		public int type;
		public BookType(string typeName, int typeNum){
			name = typeName;
			type = typeNum;
		}
	}
}
