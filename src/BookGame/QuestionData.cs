/*
 * Holds one question's fields as filled by DataManager.loadQuestion; the constructor always
 * creates four answer slots.
 */
using UnityEngine;

namespace BookGame
{
	public class QuestionData
	{
		public int bookID;
		public int chapterID;
		public int questionID;
		public int type;
		public int classify;
		public bool isExpOnly;
		public string question;
		public bool isNeedOrder;
		public int rightAnswer;
		public string[] answer;
		public string picture;

		public QuestionData ()
		{
			answer = new string[4];
		}
	}
}
