/*
 * Holds one book's header fields and chapter list. The star total adds up the chapters' stars, and
 * the completeness check decides when DataManager.getBookData reloads the book.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BookGame
{
	public class BookData
	{
		public int bookID;
		public string bookName;
		public string author;
		public string[] questionMaker;
		public string desc;
		public List<ChapterData> chapterData;
		
		public float hardRate;
		public int baseMoney;
		public string updateTime;

		public int type;
		public bool isLock;
		public int recommend;

		public BookData ()
		{
			chapterData = new List<ChapterData>();
		}

		public int getStar()
		{
			int star = 0;
			for (int i = 0; i < chapterData.Count; i++)
				star += chapterData[i].star;
			return star;
		}
		
		/// <summary>
		/// Returns false when bookName or author is null or there are no chapters yet, as happens
		/// after loadBook but before loadQuestion.
		/// </summary>
		public bool checkData()
		{
			if (bookName == null || author == null || chapterData.Count == 0)
				return false;
			else
				return true;
		}
	}
}
