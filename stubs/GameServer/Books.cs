// Stand-in for the game server: a book's chapters, the chapter quiz's start and result (stars, gold, state, rank), and the class's exams.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace GameServer
{
	public class Exam
	{
		public uint id;
		public uint classID;
		/// <summary>Minutes from the server's start to the exam's start, and the exam's length.</summary>
		public int beginMinutes;
		public int minutes;
		public List<uint> books = new List<uint>();
		public List<uint[]> questions = new List<uint[]>();
		internal DateTime begin;
	}

	/// <summary>A pupil's standing on one chapter.</summary>
	public class ChapterRecord
	{
		public uint star;
		public byte tries;
		public DateTime frozenUntil;
	}

	public partial class Server
	{
		readonly Dictionary<(uint user, uint book, uint chapter), ChapterRecord> chapters = new Dictionary<(uint, uint, uint), ChapterRecord>();

		/// <summary>A book's question file, as the content server serves it.</summary>
		XmlDocument QuestionFile(uint bookID)
		{
			XmlDocument xml = new XmlDocument();
			xml.Load(Path.Combine(folder, "files", "book", bookID.ToString(), "question.xml"));
			return xml;
		}

		/// <summary>How many chapters a book's question file holds.</summary>
		int ChapterCount(uint bookID)
		{
			return QuestionFile(bookID).SelectNodes("database/table/bookguanid").Cast<XmlNode>().Select(n => int.Parse(n.InnerText)).DefaultIfEmpty(0).Max();
		}

		/// <summary>A pupil's standing on a chapter, starting from the best stars the pupil's records hold.</summary>
		public ChapterRecord Record(uint user, uint book, uint chapter)
		{
			ChapterRecord r;
			if (!chapters.TryGetValue((user, book, chapter), out r))
				chapters[(user, book, chapter)] = r = new ChapterRecord { star = data.User(user).records.Where(x => x[0] == book && x[1] == chapter).Select(x => x[2]).DefaultIfEmpty(0u).Max() };
			return r;
		}

		int Config(string key, int fallback)
		{
			string v;
			return data.config.TryGetValue(key, out v) ? int.Parse(v) : fallback;
		}

		/// <summary>
		/// Stars from the right answers of the ten (9 or more three, 7 or more two, 6 or more one),
		/// one fewer when the time used is over the chapter's time limit (chapterTime).
		/// </summary>
		public static uint Stars(int right, float seconds, int limit)
		{
			uint star = right >= 9 ? 3u : right >= 7 ? 2u : right >= 6 ? 1u : 0u;
			if (star > 1 && seconds > limit)
				star--;
			return star;
		}

		void RegisterBooks()
		{
			foreach (Exam e in data.exams)
				e.begin = DateTime.Now.AddMinutes(e.beginMinutes);

			On(2210, (s, r) =>
			{
				uint user = r.U32();
				uint book = r.U32();
				List<ChapterRecord> list = Enumerable.Range(1, ChapterCount(book)).Select(c => Record(user, book, (uint)c)).ToList();
				s.Send(new Frame(22210).List(list, (f, c) => f.U8((byte)c.star)
					.U32(c.frozenUntil > DateTime.Now ? (uint)Math.Ceiling((c.frozenUntil - DateTime.Now).TotalSeconds) : 0).U8(c.star > 0 ? (byte)1 : (byte)0)));
			});

			// A frozen chapter is refused with the seconds left.
			On(2220, (s, r) =>
			{
				ChapterRecord c = Record(r.U32(), r.U32(), r.U32());
				if (c.frozenUntil > DateTime.Now)
				{
					s.Send(new Frame(22220).I8(0).U32((uint)Math.Ceiling((c.frozenUntil - DateTime.Now).TotalSeconds)));
					return;
				}
				c.tries++;
				s.Send(new Frame(22220).I8(1).U32(0));
			});

			// The result: 4 passed with more stars than before (gold for each new star), 2 passed
			// without beating the best (frozen), 3 failed, 1 failed the third time (frozen).
			On(2221, (s, r) =>
			{
				User user = data.User(r.U32());
				uint book = r.U32(), chapter = r.U32();
				int right = r.U16() + r.U16();
				float seconds = r.F32();
				ChapterRecord c = Record(user.id, book, chapter);
				uint star = Stars(right, seconds, Config("chapterTime", 100));
				byte state;
				uint award = 0;
				if (star > c.star)
				{
					state = 4;
					award = (star - c.star) * 10;
					user.star += star - c.star;
					user.gold += award;
					c.star = star;
					c.tries = 0;
				}
				else if (star > 0)
					state = 2;
				else
					state = c.tries >= 3 ? (byte)1 : (byte)3;
				if (state == 2 || state == 1)
					c.frozenUntil = DateTime.Now.AddSeconds(Config("chapterCd", 60));
				user.records.Add(new[] { book, chapter, c.star });
				user.lastBookID = book;
				user.lastChapterID = chapter;
				List<(User u, uint star)> ranked = chapters.Where(x => x.Key.book == book && x.Key.chapter == chapter && x.Value.star > 0)
					.Select(x => (data.User(x.Key.user), x.Value.star)).OrderByDescending(x => x.Item2).ThenBy(x => x.Item1.id).ToList();
				int mine = ranked.FindIndex(x => x.u == user);
				s.Send(new Frame(22221).U8(state).U8((byte)star).U8(c.tries).U32(award).U32(user.gold).U32(user.star)
					.List(ranked.Take(10).Select((x, i) => (x, i)).ToList(), (f, x) => f.U16((ushort)(x.i + 1)).Str(x.x.u.name).U16((ushort)x.x.star))
					.U16((ushort)(mine + 1)).Str(user.name).U16((ushort)c.star));
			});

			// The class's exams not yet over: seconds to their start (0 or less once started).
			On(2300, (s, r) =>
			{
				User user = data.User(r.U32());
				List<Exam> list = data.exams.Where(e => e.classID == user.classID && e.begin.AddMinutes(e.minutes) > DateTime.Now).ToList();
				s.Send(new Frame(22300).List(list, (f, e) => f.U32(e.id).Str(e.begin.ToString("yyyy-MM-dd HH:mm:ss"))
					.Str(e.begin.AddMinutes(e.minutes).ToString("yyyy-MM-dd HH:mm:ss")).I32((int)Math.Ceiling((e.begin - DateTime.Now).TotalSeconds))
					.List(e.books, (g, b) => g.U32(b))));
			});

			On(2301, (s, r) =>
			{
				r.U32();
				uint examId = r.U32();
				Exam e = data.exams.FirstOrDefault(x => x.id == examId);
				uint left = e == null || e.begin > DateTime.Now ? 0 : (uint)Math.Max(0, (e.begin.AddMinutes(e.minutes) - DateTime.Now).TotalSeconds);
				s.Send(new Frame(22301).U32(left).List(e == null ? new List<uint[]>() : e.questions, (f, q) => f.U32(q[0]).U32(q[1])));
			});

			// The score: right answers out of the exam's questions, out of 100.
			On(2302, (s, r) =>
			{
				r.U32();
				uint examId = r.U32();
				Exam e = data.exams.FirstOrDefault(x => x.id == examId);
				int right = r.U16();
				s.Send(new Frame(22302).I32(e == null || e.questions.Count == 0 ? 0 : right * 100 / e.questions.Count));
			});
		}
	}
}
