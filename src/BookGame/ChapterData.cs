/*
 * Holds per-chapter data: its ID, name, questions and stars, plus progress fields that clear
 * resets.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BookGame
{
	public class ChapterData
	{
		public int chapterID;
		public string chapterName;
		public List<QuestionData> questionData;
		public int star;
		
		//动态数据
		public bool isLock;
		public int cd;
		public int state;

		public ChapterData ()
		{
			questionData = new List<QuestionData>();
			isLock = true;
		}

		/// <summary>
		/// Resets progress and leaves only chapter 1 unlocked.
		/// </summary>
		public void clear ()
		{
			state = star = cd = 0;
			isLock = chapterID != 1;
		}
	}
}
