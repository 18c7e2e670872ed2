// Stand-in for the game server: school PK matches — the hall, sign-ups, the teacher's classes, books and new matches, the selection round scored from the right answers sent, elimination duels, ranks and the pushes a match goes through.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameServer
{
	public class SchoolMatch
	{
		public uint id;
		/// <summary>1 a class's match, 2 a grade's.</summary>
		public byte type;
		/// <summary>0 not started, 1 playing, 4 finished.</summary>
		public byte state;
		public byte stage;
		/// <summary>The stages, e.g. "0,4,2": selection, then 4 players, then the final.</summary>
		public string allStage = "0,4,2";
		public List<uint> books = new List<uint>();
		public int beginMinutes = 60;
		public uint classId;
		public List<uint> signups = new List<uint>();
		public int questions = 5;
		internal DateTime begin;
		internal Dictionary<uint, int> selection = new Dictionary<uint, int>();
		internal List<(uint a, uint b, uint room, ushort sa, ushort sb, uint winner, byte state)> pairs = new List<(uint, uint, uint, ushort, ushort, uint, byte)>();
		internal List<uint> alive = new List<uint>();
	}

	public partial class Server
	{
		uint nextMatch = 9001;
		readonly HashSet<Session> inHall = new HashSet<Session>();

		ClassInfo ClassOfMatch(SchoolMatch m)
		{
			return data.Class(m.classId);
		}

		bool Sees(User u, SchoolMatch m)
		{
			ClassInfo c = ClassOfMatch(m), mine = data.Class(u.classID);
			if (u.type == 1)
				return u.teaches.Contains(m.classId);
			return mine != null && (m.type == 1 ? c.id == mine.id : c.gradeID == mine.gradeID);
		}

		Frame MatchInfo(Frame f, SchoolMatch m, User u)
		{
			ClassInfo c = ClassOfMatch(m);
			byte signup = m.state != 0 || u.type == 1 ? (byte)0 : m.signups.Contains(u.id) ? (byte)2 : (byte)1;
			return f.U32(m.id).U8(m.type).U8(m.state).U8(m.stage).Str(m.allStage).List(m.books, (g, b) => g.U32(b))
				.Str(m.begin.ToString("yyyyMMddHHmmss")).U32(c.gradeID).U8(c.gradeNo).U32(c.id).U8(c.classNo)
				.U16((ushort)m.signups.Count).U8(signup);
		}

		void RegisterSchoolPK()
		{
			foreach (SchoolMatch m in data.schoolMatches)
				m.begin = DateTime.Now.AddMinutes(m.beginMinutes);

			On(3410, (s, r) =>
			{
				User user = data.User(r.U32());
				inHall.Add(s);
				List<SchoolMatch> list = data.schoolMatches.Where(m => Sees(user, m)).ToList();
				s.Send(new Frame(13410).List(list, (f, m) => MatchInfo(f, m, user)).U8(0));
			});

			On(3414, (s, r) =>
			{
				r.U32();
				inHall.Remove(s);
			});

			On(3411, (s, r) => SignUp(s, r.U32(), true));
			On(3412, (s, r) => SignUp(s, r.U32(), false));

			On(3413, (s, r) =>
			{
				uint matchId = r.U32();
				SchoolMatch m = data.schoolMatches.FirstOrDefault(x => x.id == matchId);
				bool list = r.U8() == 1;
				string refusal = m == null ? "比赛不存在" : m.state == 0 ? "比赛尚未开始" : !m.signups.Contains(s.user.id) ? "您没有报名该比赛" : null;
				List<User> players = refusal != null || !list ? new List<User>() : m.signups.Select(id => data.User(id)).ToList();
				s.Send(new Frame(13413).I8(refusal == null ? (sbyte)1 : (sbyte)0).Str(refusal ?? string.Empty).U32(m == null ? 0 : m.id)
					.List(players, (f, u) => f.U32(u.id).Str(u.name).U32(u.cloth).U8(u.sex).U32(u.classID).U8(data.Class(u.classID).classNo)));
			});

			// Ranks: type 2 the grade's classes, type 1 its pupils; for one match, its selection.
			On(3440, (s, r) =>
			{
				byte type = r.U8();
				byte gradeNo = r.U8();
				uint matchId = r.U32();
				SchoolMatch m = data.schoolMatches.FirstOrDefault(x => x.id == matchId);
				List<User> pupils = data.users.Where(u => u.type == 0 && data.Class(u.classID).gradeNo == gradeNo && data.Class(u.classID).school == data.Class(s.user.classID).school).ToList();
				List<(string name, byte classNo, uint score)> rows;
				if (type == 2)
					rows = pupils.GroupBy(u => u.classID).Select(g => (string.Empty, data.Class(g.Key).classNo, (uint)g.Sum(u => u.pkScore))).ToList();
				else if (m != null)
					rows = m.selection.Select(x => (data.User(x.Key).name, data.Class(data.User(x.Key).classID).classNo, (uint)x.Value)).ToList();
				else
					rows = pupils.Select(u => (u.name, data.Class(u.classID).classNo, u.pkScore)).ToList();
				rows = rows.OrderByDescending(x => x.Item3).ToList();
				s.Send(new Frame(13440).List(rows.Select((x, i) => (x, i)).ToList(), (f, x) => f.U16((ushort)(x.i + 1)).Str(x.x.name).U8(x.x.classNo).U32(x.x.Item3)));
			});

			On(3400, (s, r) =>
			{
				User teacher = data.User(r.U32());
				s.Send(new Frame(13400).List(teacher.teaches.Select(id => data.Class(id)).ToList(), (f, c) => f.U32(c.gradeID).U8(c.gradeNo).U32(c.id).U8(c.classNo)));
			});

			// Each book's pass rate: the share of the class's pupils (type 1: its grade's) who passed it, as the pupil card counts passed books.
			On(3401, (s, r) =>
			{
				byte gradeNo = r.U8();
				byte type = r.U8();
				ClassInfo chosen = data.Class(r.U32());
				List<User> pupils = data.users.Where(u => u.type == 0 && (type == 1 ? data.Class(u.classID).school == chosen.school && data.Class(u.classID).gradeNo == gradeNo : u.classID == chosen.id)).ToList();
				s.Send(new Frame(13401).List(BookIds(), (f, b) => f.U32(b).Str(BookName(b)).U8(1)
					.U8((byte)(pupils.Count == 0 ? 0 : 100 * pupils.Count(u => u.records.Any(x => x[0] == b && x[2] > 0)) / pupils.Count))));
			});

			// A new match for a class (type 0) or its grade (type 1), pushed to the pupils in the hall.
			On(3402, (s, r) =>
			{
				byte type = r.U8();
				uint id = r.U32();
				List<uint> books = r.ListU32();
				string time = r.Str();
				ClassInfo c = data.Class(id) ?? data.classes.FirstOrDefault(x => x.gradeID == id && s.user.teaches.Contains(x.id));
				DateTime begin;
				if (c == null || books.Count == 0 || !DateTime.TryParseExact(time, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out begin))
				{
					s.Send(new Frame(13402).U8(0).Str("创建失败：请选择班级、书目，时间为年月日时分秒"));
					return;
				}
				SchoolMatch m = new SchoolMatch { id = nextMatch++, type = type == 1 ? (byte)2 : (byte)1, classId = c.id, books = books, begin = begin };
				data.schoolMatches.Add(m);
				s.Send(new Frame(13402).U8(1).Str("创建成功"));
				foreach (Session x in Sessions().Where(x => x.user != null && x.user.type == 0 && Sees(x.user, m)))
					x.Send(MatchInfo(new Frame(23402), m, x.user));
			});

			// The selection's questions and its seconds: the config's pvpGradeMatch0Time, less the 4 the game keeps back.
			On(3420, (s, r) =>
			{
				uint matchId = r.U32();
				SchoolMatch m = data.schoolMatches.First(x => x.id == matchId);
				List<uint[]> qs = Questions(m);
				s.Send(new Frame(13420).U32(m.id).U32((uint)(Config("pvpGradeMatch0Time", 64) - 4)).List(qs, (f, q) => f.U32(q[0]).U32(q[1])));
			});

			// The selection's score is the right answers sent.
			On(3422, (s, r) =>
			{
				uint matchId = r.U32();
				SchoolMatch m = data.schoolMatches.First(x => x.id == matchId);
				int right = r.U16();
				m.selection[s.user.id] = right;
				s.user.pkScore += (uint)right;
				s.Send(new Frame(13422));
			});

			On(3430, (s, r) =>
			{
				uint matchId = r.U32();
				SchoolMatch m = data.schoolMatches.First(x => x.id == matchId);
				var mine = m.pairs.FirstOrDefault(p => (p.a == s.user.id || p.b == s.user.id) && p.state < 2);
				s.Send(new Frame(13430).U32(m.id).U8(m.stage).U32(m.pairs.Where(p => p.state == 2).Select(p => p.winner).FirstOrDefault()).U32(mine.room)
					.List(m.pairs, (f, p) => f.U32(p.a).U32(p.b).U16(p.sa).U16(p.sb).U32(p.winner).U8(p.state)));
			});
		}

		List<uint[]> Questions(SchoolMatch m)
		{
			return QuestionFile(m.books[0]).SelectNodes("database/table/id").Cast<System.Xml.XmlNode>().Take(m.questions).Select(n => new[] { m.books[0], uint.Parse(n.InnerText) }).ToList();
		}

		void SignUp(Session s, uint matchId, bool on)
		{
			SchoolMatch m = data.schoolMatches.FirstOrDefault(x => x.id == matchId);
			string refusal = m == null ? "比赛不存在" : m.state != 0 ? "报名已截止" : null;
			if (refusal == null)
			{
				m.signups.Remove(s.user.id);
				if (on)
					m.signups.Add(s.user.id);
				foreach (Session x in Sessions().Where(x => x != s && inHall.Contains(x)))
					x.Send(new Frame(23436).U32(m.id).U32((uint)m.signups.Count));
			}
			s.Send(new Frame(on ? 13411u : 13412u).U8(refusal == null ? (byte)1 : (byte)0).Str(refusal ?? string.Empty)
				.U32(matchId).U16((ushort)(m == null ? 0 : m.signups.Count)));
		}

		void PushState(SchoolMatch m)
		{
			foreach (Session x in Sessions().Where(x => x.user != null && Sees(x.user, m)))
				x.Send(new Frame(23415).U32(m.id).U8(m.state).U8(m.stage).Str(string.Empty).Str(m.allStage));
		}

		void PushPass(SchoolMatch m, uint user, bool passed, ushort rank)
		{
			SessionOf(data.User(user))?.Send(new Frame(23433).U32(m.id).U8(m.stage).U8(passed ? (byte)1 : (byte)0).U16(rank));
		}

		/// <summary>
		/// The match goes on to its next stage: it starts with the selection; after the selection
		/// the best go on (as many as the next stage holds) and are paired for duels; after a round
		/// of duels the winners go on; after the last it is over. Duels still in play end as they
		/// stand, one that never began goes to its first player, and the last end moves the match on.
		/// </summary>
		public void Advance(uint matchId)
		{
			lock (data)
			{
				SchoolMatch m = data.schoolMatches.First(x => x.id == matchId);
				List<byte> stages = m.allStage.Split(',').Select(byte.Parse).ToList();
				if (m.state == 0)
				{
					m.state = 1;
					m.stage = stages[0];
					PushState(m);
					return;
				}
				if (m.stage != 0 && m.pairs.Any(p => p.state < 2))
				{
					foreach (var p in m.pairs.Where(p => p.state < 2).ToList())
					{
						Room room = rooms[p.room];
						if (room.clock != null)
							Over(room);
						else
						{
							rooms.Remove(room.id);
							SchoolDuelOver(room, room.owner);
						}
					}
					return;
				}
				if (m.stage == 0)
				{
					List<uint> ranked = m.signups.OrderByDescending(u => m.selection.TryGetValue(u, out int v) ? v : -1).ToList();
					int take = stages.Count > 1 ? stages[1] : 1;
					m.alive = ranked.Take(take).ToList();
					for (int i = 0; i < ranked.Count; i++)
						PushPass(m, ranked[i], i < take, (ushort)(i + 1));
				}
				else
				{
					m.alive = m.pairs.Select(p => p.winner).ToList();
					foreach (var p in m.pairs)
					{
						PushPass(m, p.winner, true, 0);
						PushPass(m, p.winner == p.a ? p.b : p.a, false, 0);
					}
				}
				int next = stages.IndexOf(m.stage) + 1;
				if (next >= stages.Count || m.alive.Count < 2)
				{
					m.state = 4;
					PushState(m);
					return;
				}
				m.stage = stages[next];
				m.pairs.Clear();
				// The best meets the last, the second the second last, and so on.
				for (int i = 0; i < m.alive.Count / 2; i++)
				{
					User a = data.User(m.alive[i]), b = data.User(m.alive[m.alive.Count - 1 - i]);
					Room room = NewRoom(a, b, false);
					room.book = m.books[0];
					room.match = m;
					Start(room);
					m.pairs.Add((a.id, b.id, room.id, 0, 0, 0, 1));
				}
				PushState(m);
			}
		}

		/// <summary>A school duel's end: its pairing gets the result; when every pairing has one, the match goes on.</summary>
		void SchoolDuelOver(Room room, User winner)
		{
			SchoolMatch m = room.match;
			int i = m.pairs.FindIndex(p => p.room == room.id);
			var p = m.pairs[i];
			m.pairs[i] = (p.a, p.b, p.room, (ushort)room.hp[p.a], (ushort)room.hp[p.b], winner.id, 2);
			winner.pkScore += 10;
			if (m.pairs.All(x => x.state == 2))
				System.Threading.Tasks.Task.Delay(2000).ContinueWith(_ => Advance(m.id));
		}
	}
}
