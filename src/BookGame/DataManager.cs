/*
 * Central store for game data, reached through the static instance set in Awake. Awake fills the
 * item and title tables from Resources XML, and words load on the first random draw. Books enter
 * bookData through loadBook, which sets their header fields. loadQuestion then rebuilds a book's
 * chapters and questions from another XML text and returns the picture names it finds. getBookData
 * asks BookManager to load a stored book that checkData reports incomplete, and getQuestionData
 * first asks BookManager to download an unknown book.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

namespace BookGame
{
	public class DataManager : MonoBehaviour
	{
		public static DataManager instance;
		/// <summary>
		/// Guards only the find-or-add step on bookData in loadBook; the field writes after it run
		/// outside the lock.
		/// </summary>
		private readonly object locker = new object();

		public Dictionary<int, BookData> bookData = new Dictionary<int, BookData>();
		public Dictionary<int, ItemData> itemData = new Dictionary<int, ItemData>();
		public List<TitleData> titleData = new List<TitleData>();

		[HideInInspector]
		public List<char> wordData = new List<char>();

		/// <summary>
		/// Item and title lookups work only after this runs; a duplicate item id makes
		/// Dictionary.Add throw and stops the rest of the loading.
		/// </summary>
		void Awake()
		{
			instance = this;

			_loadItem();
			_loadTitle();
		}

		public bool checkBookData (int bookID)
		{
			if (bookData.ContainsKey(bookID))
				return true;
			else
				return false;
		}

		/// <summary>
		/// Returns null for an unknown ID. For a known but incomplete book it calls
		/// BookManager.loadBookData, then returns the same entry in whatever state that call leaves
		/// it.
		/// </summary>
		public BookData getBookData(int bookID)
		{
			if( bookData.ContainsKey( bookID ))
			{
				if (!bookData[bookID].checkData())
					BookManager.instance.loadBookData( bookID );

				return bookData[bookID];
			}
			else
			{
				return null;
			}
		}

		//获取一道题
		public QuestionData getQuestionData (int bookID, int questionID)
		{
			BookData bdata = getBookData(bookID);
			// For an unknown book, BookManager.downloadBook is called and the lookup is retried
			// once; only a second miss logs a warning and returns null.
			if (bdata == null)
			{
				BookManager.instance.downloadBook(bookID);
				bdata = getBookData(bookID);
				if (bdata == null)
				{
					DebugManager.instance.addWarning("can't find this book: " + bookID);
					return null;
				}
			}
			
			// Searches every chapter's questions in order; the first matching ID wins, and null
			// means no match.
			foreach (ChapterData cd in bdata.chapterData)
			{
				foreach (QuestionData qd in cd.questionData)
				{
					if (qd.questionID == questionID)
					{
						return qd;
					}
				}
			}
			return null;
		}

		public char getRandomWord ()
		{
			// Words load on first use; integer Random.Range excludes its upper bound, so 50 loaded
			// characters give an index from 0 to 49.
			if (wordData.Count == 0)
				_loadWord();
			return wordData[Random.Range(0, wordData.Count)];
		}

		public ItemData getItemData(int itemID)
		{
			if (itemData.ContainsKey(itemID))
			{
				return itemData[itemID];
			}
			return null;
		}


		public TitleData getTitleByID(int titleID)
		{
			for (int i=0; i<titleData.Count; i++)
			{
				if (titleID == titleData[i].titleID)
				{
					return titleData[i];
				}
			}
			return null;
		}
		/// <summary>
		/// Walks titles in list order and keeps the last one whose star threshold is reached,
		/// stopping at the first one that is not. With thresholds 0, 10 and 30, a star count of 15
		/// returns the 10 title. It returns null when star is below the first threshold or the list
		/// is empty.
		/// </summary>
		public TitleData getTitleData(int star)
		{
			TitleData data = null;
			for (int i=0; i<titleData.Count; i++)
			{
				if (star >= titleData[i].star)
				{
					data = titleData[i];
				}
				else
					break;
			}
			return data;
		}
		public void loadBook(string text)
		{
			XmlDocument xml = new XmlDocument();
			// With no resolver, the parser does not fetch external DTDs or entities referenced by
			// the text.
			xml.XmlResolver = null;
			xml.LoadXml(text);
			XmlNode root = xml.SelectSingleNode("database");
			XmlNodeList nodeList = root.SelectNodes("table");
			
			foreach (XmlNode table in nodeList)
			{
				int tempId = int.Parse(table.SelectSingleNode("id").InnerText);
				BookData tempData;
				lock (locker)
				{
					// An existing entry is reused, so its chapters survive and only the header
					// fields are overwritten.
					if (!bookData.ContainsKey(tempId))
					{
						tempData = new BookData();
						bookData.Add(tempId, tempData);
					}
					tempData = bookData[tempId];
				}

				tempData.bookID = tempId;
				tempData.bookName = table.SelectSingleNode("bookname").InnerText;
				tempData.author = table.SelectSingleNode("author").InnerText;
				// inputoper and booktype are optional; when absent, the earlier questionMaker and
				// type values stay. inputoper is split on commas, so "a,b" gives two entries.
				if (table.SelectSingleNode("inputoper") != null)
					tempData.questionMaker = table.SelectSingleNode("inputoper").InnerText.Split(',');
				tempData.desc = table.SelectSingleNode("booknote").InnerText;
				if (table.SelectSingleNode("booktype") != null)
					tempData.type = int.Parse(table.SelectSingleNode("booktype").InnerText);
			}
		}
		
		//返回所有图片
		public List<string> loadQuestion(string text)
		{
			XmlDocument xml = new XmlDocument();
			xml.XmlResolver = null;
			xml.LoadXml(text);
			XmlNode root = xml.SelectSingleNode("database");
			XmlNodeList nodeList = root.SelectNodes("table");

			if (nodeList.Count == 0)
			{
				DebugManager.instance.addError("loadQuestion empty: " + text, true);
				return null;
			}

			List<string> pictureList = new List<string>();

			// The book comes from the first table's bookid and must already be in bookData, as
			// loadBook provides; otherwise the indexer throws KeyNotFoundException.
			int tempId = int.Parse(nodeList[0].SelectSingleNode("bookid").InnerText);
			BookData data = bookData[tempId];
			// Chapters are rebuilt from scratch, so star, cd and lock state in the old ChapterData
			// objects is dropped.
			data.chapterData.Clear();

			foreach (XmlNode node in nodeList)
			{
				//章节数据
				if (node.SelectSingleNode("bookguanid") == null)
					continue;
				int chapterID = int.Parse(node.SelectSingleNode("bookguanid").InnerText);
				// Pads chapters up to bookguanid so it can index the list: on an empty list,
				// bookguanid 3 creates chapters 1, 2 and 3, and only chapter 1 is unlocked.
				while (data.chapterData.Count < chapterID)
				{
					ChapterData chapter = new ChapterData();
					chapter.chapterID = data.chapterData.Count + 1;
					chapter.chapterName = "第" + Global.getNumber(chapter.chapterID) + "章";
					if (chapter.chapterID == 1)
						chapter.isLock = false;
					data.chapterData.Add(chapter);
				}
				//题目数据
				List<QuestionData> list = data.chapterData[chapterID - 1].questionData;
					// Absent nodes leave the defaults (zero, false, null, four empty answer
					// slots). id and isexp use int.Parse, which throws on bad text, while the
					// TryParse fields fall back to zero.
					QuestionData qdata = new QuestionData();
					qdata.chapterID = chapterID;
					if (node.SelectSingleNode("bookid") != null)
						int.TryParse( node.SelectSingleNode("bookid").InnerText, out qdata.bookID);
					if (node.SelectSingleNode("id") != null)
						qdata.questionID = int.Parse (node.SelectSingleNode("id").InnerText);
					if (node.SelectSingleNode("isexp") != null)
						qdata.classify = int.Parse (node.SelectSingleNode("isexp").InnerText);
					if (node.SelectSingleNode("type") != null)
						int.TryParse( node.SelectSingleNode("type").InnerText, out qdata.type);
					if (node.SelectSingleNode("isneedorder") != null)
						qdata.isNeedOrder = node.SelectSingleNode("isneedorder").InnerText == "1";
					if (node.SelectSingleNode("question") != null)
						qdata.question = node.SelectSingleNode("question").InnerText;
					if (node.SelectSingleNode("rightanswer") != null)
						int.TryParse (node.SelectSingleNode("rightanswer").InnerText, out qdata.rightAnswer);
					if (node.SelectSingleNode("answer1") != null)
						qdata.answer[0] = node.SelectSingleNode("answer1").InnerText;
					if (node.SelectSingleNode("answer2") != null)
						qdata.answer[1] = node.SelectSingleNode("answer2").InnerText;
					if (node.SelectSingleNode("answer3") != null)
						qdata.answer[2] = node.SelectSingleNode("answer3").InnerText;
					if (node.SelectSingleNode("answer4") != null)
						qdata.answer[3] = node.SelectSingleNode("answer4").InnerText;
					if (node.SelectSingleNode("picname") != null)
						qdata.picture = node.SelectSingleNode("picname").InnerText;
					if (node.SelectSingleNode("exponly") != null)
						qdata.isExpOnly = node.SelectSingleNode("exponly").InnerText == "1";

					list.Add(qdata);

				// Null, empty, "NULL" and "0" picture names are skipped; duplicates are kept.
				if (qdata.picture != null && qdata.picture.Length > 0 && qdata.picture != "NULL" && qdata.picture != "0")
				{
					pictureList.Add(qdata.picture);
				}
			}
			return pictureList;
		}

		

		/// <summary>
		/// Each child element is matched by its name attribute and unknown names are ignored; an
		/// item without an id element is stored under key 0.
		/// </summary>
		void _loadItem ()
		{
			TextAsset text = Resources.Load("item") as TextAsset;

			XmlDocument xml = new XmlDocument();
			xml.LoadXml(text.text);
			XmlNode root = xml.SelectSingleNode("pma_xml_export");
			XmlNode database = root.SelectSingleNode("database");
			XmlNodeList nodeList = database.SelectNodes("table");
			
			foreach (XmlNode table in nodeList)
			{
				ItemData tempData = new ItemData();
				foreach (XmlElement element in table.ChildNodes)
				{
					switch (element.GetAttribute("name"))
					{
					case "id":
						tempData.itemID = int.Parse(element.InnerText);
						break;
					case "itemName":
						tempData.name = element.InnerText;
						break;
					case "itemIconNum":
						tempData.icon = element.InnerText;
						break;
					case "itemTypeId":
						tempData.type = int.Parse(element.InnerText);
						break;
					case "itemDesc":
						tempData.desc = element.InnerText;
						break;
					case "itemLimit":
						tempData.max = int.Parse(element.InnerText);
						break;
					case "itemSellMoney":
						tempData.price = int.Parse(element.InnerText);
						break;
					case "needTitleId":
						tempData.title = int.Parse(element.InnerText);
						break;
					}
				}
				itemData.Add(tempData.itemID, tempData);
			}
		}

		/// <summary>
		/// Same layout as _loadItem; titles keep file order, which getTitleData relies on being
		/// ascending by star.
		/// </summary>
		void _loadTitle()
		{
			TextAsset text = Resources.Load("title") as TextAsset;
			
			XmlDocument xml = new XmlDocument();
			xml.LoadXml(text.text);
			XmlNode root = xml.SelectSingleNode("pma_xml_export");
			XmlNode database = root.SelectSingleNode("database");
			XmlNodeList nodeList = database.SelectNodes("table");
			
			foreach (XmlNode table in nodeList)
			{
				TitleData tempData = new TitleData();
				foreach (XmlElement element in table.ChildNodes)
				{
					switch (element.GetAttribute("name"))
					{
					case "id":
						tempData.titleID = int.Parse(element.InnerText);
						break;
					case "title_name":
						tempData.name = element.InnerText;
						break;
					case "need_star":
						tempData.star = int.Parse(element.InnerText);
						break;
					}
				}
				titleData.Add(tempData);
			}
		}

		/// <summary>
		/// Each table adds the first character of its text, so "abc" adds 'a'; calling this again
		/// appends the characters again.
		/// </summary>
		public void _loadWord()
		{
			TextAsset text = Resources.Load("word") as TextAsset;
			XmlDocument xml = new XmlDocument();
			xml.LoadXml(text.text);
			XmlNode root = xml.SelectSingleNode("pma_xml_export");
			XmlNode database = root.SelectSingleNode("database");
			XmlNodeList nodeList = database.SelectNodes("table");

			foreach (XmlNode table in nodeList)
			{
				string word = table.InnerText;
				wordData.Add(word.ToCharArray()[0]);
			}
		}

		static Dictionary<string, int> sh;
	}
}
