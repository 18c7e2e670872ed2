// Stand-in for the game server: inter-school matches — the hall's list, a match's detail, each school's players and their likes, entering and leaving a match, its stages' pairings, ranks and records.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public class InterMatch
	{
		public ulong id;
		public string name = string.Empty;
		/// <summary>0 not started, 1 playing, 4 finished.</summary>
		public byte state;
		public byte stage;
		public string allStage = "0,2";
		public List<uint> books = new List<uint>();
		public int beginMinutes = 60;
		public byte gradeNo;
		/// <summary>Each school: its id, then its players.</summary>
		public List<uint[]> schools = new List<uint[]>();
		internal DateTime begin;
		/// <summary>Who liked whom, and on which day.</summary>
		internal List<(uint from, uint to, DateTime day)> likes = new List<(uint, uint, DateTime)>();
	}

	public partial class Server
	{
		static List<byte> Stages(InterMatch m)
		{
			return m.allStage.Split(',').Select(byte.Parse).ToList();
		}

		/// <summary>A stage is played once the match has gone past it, or is over.</summary>
		static bool Played(InterMatch m, byte stage)
		{
			List<byte> stages = Stages(m);
			return m.state == 4 || stages.IndexOf(stage) < stages.IndexOf(m.stage);
		}

		static List<byte> PlayedStages(InterMatch m)
		{
			return Stages(m).Where(st => Played(m, st)).ToList();
		}

		/// <summary>The schools two by two.</summary>
		static List<(uint[] a, uint[] b)> Pairs(InterMatch m)
		{
			return Enumerable.Range(0, m.schools.Count / 2).Select(i => (m.schools[2 * i], m.schools[2 * i + 1])).ToList();
		}

		/// <summary>Whether the school is the first of its pairing, the one that wins it.</summary>
		static bool Leads(InterMatch m, uint school)
		{
			return Pairs(m).Any(p => p.a[0] == school);
		}

		/// <summary>The played stages a school won.</summary>
		static List<byte> Wins(InterMatch m, uint school)
		{
			return Leads(m, school) ? PlayedStages(m) : new List<byte>();
		}

		InterMatch Inter(ulong id)
		{
			return data.interMatches.First(x => x.id == id);
		}

		/// <summary>A push to every pupil online whose school plays in the match.</summary>
		void ToSchools(InterMatch m, Frame f)
		{
			foreach (Session x in Sessions().Where(x => x.user != null && data.Class(x.user.classID) != null && m.schools.Any(sc => sc[0] == data.Class(x.user.classID).school)))
				x.Send(f);
		}

		void PushInterState(InterMatch m)
		{
			ToSchools(m, new Frame(23512).U64(m.id).U8(m.state).U8(m.stage).Str(m.begin.ToString("yyyyMMddHHmmss")).U8(m.state == 1 ? (byte)2 : (byte)3).U8(1));
		}

		/// <summary>
		/// The match goes on: it starts with its first stage; a stage played pushes each pairing's
		/// pass (the first school wins 3:0) and the next stage; after the last come the champion and the end.
		/// </summary>
		public void AdvanceInter(ulong id)
		{
			lock (data)
			{
				InterMatch m = Inter(id);
				List<byte> stages = Stages(m);
				if (m.state == 4)
					return;
				if (m.state == 0)
				{
					m.state = 1;
					m.stage = stages[0];
					PushInterState(m);
					return;
				}
				int next = stages.IndexOf(m.stage) + 1;
				if (next < stages.Count)
				{
					foreach (var p in Pairs(m))
						ToSchools(m, new Frame(23523).U64(m.id).U8(m.stage).U32(p.a[0]).U8(3).U16(m.stage == 0 ? (ushort)1 : (ushort)0)
							.U32(p.b[0]).U8(0).U16(m.stage == 0 ? (ushort)2 : (ushort)0).Str(data.School(p.a[0]).name).Str(data.School(p.b[0]).name));
					m.stage = stages[next];
					PushInterState(m);
					return;
				}
				m.state = 4;
				PushInterState(m);
				var f = Pairs(m)[0];
				string champion = data.School(f.a[0]).name;
				ToSchools(m, new Frame(23524).U64(m.id).Str(m.name).U8(m.gradeNo).U32(f.a[0]).Str(champion).U8(3).U32(f.b[0]).Str(data.School(f.b[0]).name).U8(0));
				ToSchools(m, new Frame(23529).U64(m.id).Str(m.name).U8(m.gradeNo).Str(champion).List(new[] { m.gradeNo }, (g, grade) => g.U8(grade).Str(champion)));
			}
		}

		void RegisterInterscholastic()
		{
			foreach (InterMatch m in data.interMatches)
				m.begin = DateTime.Now.AddMinutes(m.beginMinutes);

			On(3500, (s, r) =>
			{
				r.U32();
				s.Send(new Frame(13500).List(data.interMatches, (f, m) => f.U64(m.id).U8(m.state).U8(m.stage).Str(m.allStage).List(m.books, (g, b) => g.U32(b))
					.Str(m.begin.ToString("yyyyMMddHHmmss")).U8(m.gradeNo).U16((ushort)m.schools.Sum(x => x.Length - 1))).U8(0));
			});

			On(3501, (s, r) =>
			{
				InterMatch m = Inter(r.U64());
				s.Send(new Frame(13501).U64(m.id).Str(m.name).List(m.schools, (f, x) => f.U32(x[0]).Str(data.School(x[0]).name)));
			});

			On(3502, (s, r) =>
			{
				InterMatch m = Inter(r.U64());
				uint school = r.U32();
				List<User> players = m.schools.First(x => x[0] == school).Skip(1).Select(id => data.User(id)).ToList();
				s.Send(new Frame(13502).U64(m.id).U32(school).List(players, (f, u) => f.U32(u.id).Str(u.name).U8(u.sex).U32(u.cloth)
					.U8(data.Class(u.classID).classNo).U16((ushort)m.likes.Count(l => l.to == u.id)).U8(m.likes.Any(l => l.to == u.id && l.from == s.user.id) ? (byte)1 : (byte)0)));
			});

			// A like: 2 once the match is over, 0 when the pupil already liked someone in it today, else 1 and counted.
			On(3503, (s, r) =>
			{
				InterMatch m = Inter(r.U64());
				uint player = r.U32();
				byte result = m.state == 4 ? (byte)2 : m.likes.Any(l => l.from == s.user.id && l.day == DateTime.Today) ? (byte)0 : (byte)1;
				if (result == 1)
					m.likes.Add((s.user.id, player, DateTime.Today));
				s.Send(new Frame(13503).U8(result).U32(player).U16((ushort)m.likes.Count(l => l.to == player)));
			});

			On(3510, (s, r) =>
			{
				InterMatch m = Inter(r.U64());
				bool list = r.U8() == 1;
				if (m.state == 0)
				{
					s.Send(new Frame(13510).U8(0).Str("比赛尚未开始").U64(m.id));
					return;
				}
				s.Send(new Frame(13510).U8(1).Str(string.Empty).U64(m.id).U8(m.state).U8(m.stage).Str(m.allStage).List(m.books, (f, b) => f.U32(b))
					.Str(m.begin.ToString("yyyyMMddHHmmss")).U8(m.gradeNo)
					.List(list ? m.schools : new List<uint[]>(), (f, x) => f.U32(x[0]).Str(data.School(x[0]).name).List(x.Skip(1).Select(u => data.User(u)).ToList(),
						(g, u) => g.U32(u.id).Str(u.name).U8(u.sex).U32(u.cloth).U32(u.pet).U8(data.Class(u.classID).classNo)))
					.U8(m.state == 1 ? (byte)2 : (byte)3).U8(1));
			});

			On(3511, (s, r) =>
			{
				r.U64();
				s.Send(new Frame(13511).U8(1).Str(string.Empty));
			});

			// A stage's pairings: the schools two by two; in a stage already played the first won 3:0.
			On(3520, (s, r) =>
			{
				InterMatch m = Inter(r.U64());
				byte stage = r.U8();
				bool played = Played(m, stage);
				uint mine = data.Class(s.user.classID).school;
				Action<Frame, uint[], bool> school = (f, x, won) => f.U32(x[0]).U8(played && won ? (byte)3 : (byte)0).List(x.Skip(1).ToList(), (g, u) => g.U32(u).U8(0).U8(100));
				Frame reply = new Frame(13520).U64(m.id).U8(stage).List(Pairs(m), (f, p) =>
				{
					f.U64(0).U8(played ? (byte)2 : (byte)0).U32(played ? p.a[0] : 0).U32(played ? p.a[1] : 0);
					school(f, p.a, true);
					school(f, p.b, false);
				});
				s.Send(reply.I8(!played ? (sbyte)0 : Leads(m, mine) ? (sbyte)1 : (sbyte)-1));
			});

			// Ranks: 1 the schools by pairings won, 2 the players by score, 3 the players by likes; then the asker's own place.
			On(3525, (s, r) =>
			{
				InterMatch m = Inter(r.U64());
				byte type = r.U8();
				List<(uint school, uint user, int score)> rows = type == 1
					? m.schools.Select(x => (x[0], x[1], Wins(m, x[0]).Count)).ToList()
					: m.schools.SelectMany(x => x.Skip(1).Select(u => (x[0], u, type == 3 ? m.likes.Count(l => l.to == u) : 0))).ToList();
				rows = rows.OrderByDescending(x => x.score).ToList();
				int own = type == 1 ? rows.FindIndex(x => x.school == data.Class(s.user.classID).school) : rows.FindIndex(x => x.user == s.user.id);
				s.Send(new Frame(13525).U64(m.id).U8(type).List(rows.Select((x, i) => (x, i)).ToList(), (f, x) => f.U16((ushort)(x.i + 1)).U32(x.x.school).U32(x.x.user).U16((ushort)x.x.score))
					.U16((ushort)(own + 1)));
			});

			// A school's record: each played stage's pairing with its score and opponent, and its places.
			On(3526, (s, r) =>
			{
				InterMatch m = Inter(r.U64());
				uint school = r.U32();
				var pair = Pairs(m).FirstOrDefault(p => p.a[0] == school || p.b[0] == school);
				bool won = pair.a != null && pair.a[0] == school;
				List<byte> played = PlayedStages(m);
				byte place = pair.a == null ? (byte)0 : won ? (byte)1 : (byte)2;
				s.Send(new Frame(13526).U64(m.id).U8(m.state == 4 ? place : (byte)0).U8(played.Contains(0) ? place : (byte)0)
					.List(pair.a == null ? new List<byte>() : played, (f, st) => f.U8(st).U8(won ? (byte)3 : (byte)0).U8(won ? (byte)0 : (byte)3)
						.U32(won ? pair.b[0] : pair.a[0]).U8(won ? (byte)1 : (byte)0)));
			});

			// The selection's table: each school's pairings played, won and lost, its score, and whether it went on.
			On(3528, (s, r) =>
			{
				InterMatch m = Inter(r.U64());
				bool played = Played(m, 0);
				s.Send(new Frame(13528).U64(m.id).List(m.schools.OrderByDescending(x => played && Leads(m, x[0])).ToList(), (f, x) =>
				{
					byte wins = played && Leads(m, x[0]) ? (byte)1 : (byte)0;
					f.U32(x[0]).Str(data.School(x[0]).name).U8(played ? (byte)1 : (byte)0).U8(wins).U8(played ? (byte)(1 - wins) : (byte)0).U16((ushort)(wins * 3)).U8(wins);
				}));
			});
		}
	}
}
