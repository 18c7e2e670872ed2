// Stand-in for the game server: inter-school matches — the hall's list, a match's detail, each school's players and their likes, entering and leaving a match, its stages' pairings, ranks and records, and the match's course from stage to stage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public class InterMatch
	{
		public ulong id;
		public string name = string.Empty;
		/// <summary>0 not started, 1 between rounds, 2 a round in play, 4 finished.</summary>
		public byte state;
		public byte stage;
		public string allStage = "0,2";
		public List<uint> books = new List<uint>();
		public int beginMinutes = 60;
		public byte gradeNo;
		/// <summary>Each school: its id, then its players.</summary>
		public List<uint[]> schools = new List<uint[]>();
		public DateTime begin;
		/// <summary>Who liked whom, and on which day.</summary>
		internal List<(uint from, uint to, DateTime day)> likes = new List<(uint, uint, DateTime)>();
		/// <summary>The rooms its pairings played.</summary>
		internal List<InterRoom> rooms = new List<InterRoom>();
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

		/// <summary>
		/// A stage's schools two by two: the first stage's as the match lists them, a later stage's
		/// the best of the stage before by its standings, as many as the stage holds.
		/// </summary>
		static List<(uint[] a, uint[] b)> Pairs(InterMatch m, byte stage)
		{
			List<byte> stages = Stages(m);
			int at = stages.IndexOf(stage);
			List<uint[]> schools = at <= 0 ? m.schools : Standings(m, stages[at - 1]).Take(stage).ToList();
			return Enumerable.Range(0, schools.Count / 2).Select(i => (schools[2 * i], schools[2 * i + 1])).ToList();
		}

		/// <summary>A played stage's schools: its winners before its losers, in the selection by points next, else as they were paired.</summary>
		static List<uint[]> Standings(InterMatch m, byte stage)
		{
			return Pairs(m, stage).SelectMany(p => new[] { p.a, p.b }).OrderByDescending(x => Won(m, stage, x[0])).ThenByDescending(x => stage == 0 ? Points(m, stage, x[0]) : 0).ToList();
		}

		static InterRoom RoomOf(InterMatch m, byte stage, uint school)
		{
			return m.rooms.FirstOrDefault(r => r.stage == stage && (r.a[0] == school || r.b[0] == school));
		}

		/// <summary>Whether the school won its pairing in a played stage: as its room ended, or, where no room was played, as the first of the pairing.</summary>
		static bool Won(InterMatch m, byte stage, uint school)
		{
			InterRoom r = RoomOf(m, stage, school);
			return r != null && r.over ? r.winner == school : Pairs(m, stage).Any(p => p.a[0] == school);
		}

		/// <summary>A school's points in a played stage: its room's, or 3 for a win where no room was played.</summary>
		static byte Points(InterMatch m, byte stage, uint school)
		{
			InterRoom r = RoomOf(m, stage, school);
			return r != null ? (r.a[0] == school ? r.scoreA : r.scoreB) : Won(m, stage, school) ? (byte)3 : (byte)0;
		}

		/// <summary>Whether a school of a played stage goes on: the next stage pairs it.</summary>
		static bool GoesOn(InterMatch m, byte stage, uint school)
		{
			List<byte> stages = Stages(m);
			int next = stages.IndexOf(stage) + 1;
			return next < stages.Count && Pairs(m, stages[next]).Any(p => p.a[0] == school || p.b[0] == school);
		}

		/// <summary>The played stages a school won.</summary>
		static List<byte> Wins(InterMatch m, uint school)
		{
			return PlayedStages(m).Where(st => Won(m, st, school)).ToList();
		}

		/// <summary>
		/// A pairing in a stage: its room, state (0 waiting, 1 in play, 2 over), winner, best player,
		/// and each school's points and players with their points and lives.
		/// </summary>
		static Frame Pk(Frame f, InterMatch m, byte stage, (uint[] a, uint[] b) p)
		{
			InterRoom r = RoomOf(m, stage, p.a[0]);
			bool played = r == null ? Played(m, stage) : r.over;
			f.U64(r == null ? 0 : r.id).U8(played ? (byte)2 : r != null ? (byte)1 : (byte)0).U32(played ? (Won(m, stage, p.a[0]) ? p.a[0] : p.b[0]) : 0)
				.U32(r != null ? r.mvp : played ? p.a[1] : 0);
			foreach (uint[] x in new[] { p.a, p.b })
				f.U32(x[0]).U8(played || r != null ? Points(m, stage, x[0]) : (byte)0)
					.List(x.Skip(1).ToList(), (g, u) => g.U32(u).U8(r != null ? r.score[u] : (byte)0).U8(r != null ? r.hp[u] : (byte)100));
			return f;
		}

		/// <summary>The round's state for the game: 1 waiting to begin, 2 in play, 3 over.</summary>
		static byte RoundState(InterMatch m)
		{
			return m.state == 1 || m.state == 2 ? m.state : (byte)3;
		}

		InterMatch Inter(ulong id)
		{
			return data.interMatches.First(x => x.id == id);
		}

		/// <summary>A push to every pupil online whose school plays in the match, or only to one of its schools.</summary>
		void ToSchools(InterMatch m, Frame f, uint only = 0)
		{
			foreach (Session x in Sessions().Where(x => x.user != null && data.Class(x.user.classID) != null && m.schools.Any(sc => sc[0] == data.Class(x.user.classID).school && (only == 0 || sc[0] == only))))
				x.Send(f);
		}

		void PushInterState(InterMatch m)
		{
			ToSchools(m, new Frame(23512).U64(m.id).U8(m.state).U8(m.stage).Str(m.begin.ToString("yyyyMMddHHmmss")).U8(RoundState(m)).U8(1));
		}

		/// <summary>
		/// The match goes on: it starts with its first stage; between rounds the stage's players are
		/// invited and its rooms begin; a round in play ends now, its rooms decided as they stand.
		/// </summary>
		public void AdvanceInter(ulong id)
		{
			lock (data)
			{
				InterMatch m = Inter(id);
				if (m.state == 0)
				{
					m.state = 1;
					m.stage = Stages(m)[0];
					m.begin = DateTime.Now;
					PushInterState(m);
				}
				else if (m.state == 1 && m.begin <= DateTime.Now)
					Invite(m);
				else if (m.state == 1)
					log("match " + m.id + ": its stage begins at " + m.begin.ToString("HH:mm:ss"));
				else if (m.state == 2)
					foreach (InterRoom r in m.rooms.Where(r => r.stage == m.stage && !r.over).ToList())
						EndRoom(r);
			}
		}

		/// <summary>
		/// Every room of the stage is over: each school hears whether it goes on, beside its pairing's
		/// other school, and the next stage comes; after the last come the champion and the end.
		/// </summary>
		void StagePlayed(InterMatch m)
		{
			List<byte> stages = Stages(m);
			int next = stages.IndexOf(m.stage) + 1;
			if (next < stages.Count)
			{
				List<uint[]> standings = Standings(m, m.stage);
				foreach (var p in Pairs(m, m.stage))
					foreach (uint[] x in new[] { p.a, p.b })
					{
						uint[] other = x == p.a ? p.b : p.a, pass = GoesOn(m, m.stage, x[0]) ? x : other, fail = pass == x ? other : x;
						ToSchools(m, new Frame(23523).U64(m.id).U8(m.stage).U32(pass[0]).U8(Points(m, m.stage, pass[0])).U16((ushort)(standings.IndexOf(pass) + 1))
							.U32(fail[0]).U8(Points(m, m.stage, fail[0])).U16((ushort)(standings.IndexOf(fail) + 1)).Str(data.School(pass[0]).name).Str(data.School(fail[0]).name), x[0]);
					}
				m.state = 1;
				m.stage = stages[next];
				m.begin = DateTime.Now.AddSeconds(interPrepareSeconds);
				PushInterState(m);
				return;
			}
			byte last = m.stage;
			m.state = 4;
			PushInterState(m);
			var f = Pairs(m, last)[0];
			uint[] first = Won(m, last, f.a[0]) ? f.a : f.b, second = first == f.a ? f.b : f.a;
			string champion = data.School(first[0]).name;
			ToSchools(m, new Frame(23524).U64(m.id).Str(m.name).U8(m.gradeNo).U32(first[0]).Str(champion).U8(Points(m, last, first[0])).U32(second[0]).Str(data.School(second[0]).name).U8(Points(m, last, second[0])));
			ToSchools(m, new Frame(23529).U64(m.id).Str(m.name).U8(m.gradeNo).Str(champion).List(new[] { m.gradeNo }, (g, grade) => g.U8(grade).Str(champion)));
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
				// A watcher back at the match has left the room.
				foreach (InterRoom room in m.rooms.Where(x => x.watchers.Contains(s.user)).ToList())
				{
					room.watchers.Remove(s.user);
					ToInterRoom(room, new Frame(23536).U64(room.id).U32(s.user.id));
				}
				s.Send(new Frame(13510).U8(1).Str(string.Empty).U64(m.id).U8(m.state).U8(m.stage).Str(m.allStage).List(m.books, (f, b) => f.U32(b))
					.Str(m.begin.ToString("yyyyMMddHHmmss")).U8(m.gradeNo)
					.List(list ? m.schools : new List<uint[]>(), (f, x) => f.U32(x[0]).Str(data.School(x[0]).name).List(x.Skip(1).Select(u => data.User(u)).ToList(),
						(g, u) => g.U32(u.id).Str(u.name).U8(u.sex).U32(u.cloth).U32(u.pet).U8(data.Class(u.classID).classNo)))
					.U8(RoundState(m)).U8(1));
			});

			On(3511, (s, r) =>
			{
				r.U64();
				s.Send(new Frame(13511).U8(1).Str(string.Empty));
			});

			// A stage's pairings (the selection's: the asker's school's rounds), and whether the asker's school went on.
			On(3520, (s, r) =>
			{
				InterMatch m = Inter(r.U64());
				byte stage = r.U8();
				uint own = data.Class(s.user.classID).school;
				Frame reply = new Frame(13520).U64(m.id).U8(stage).List(Pairs(m, stage).Where(p => stage != 0 || p.a[0] == own || p.b[0] == own).ToList(), (f, p) => Pk(f, m, stage, p));
				s.Send(reply.I8(!Played(m, stage) ? (sbyte)0 : GoesOn(m, stage, own) ? (sbyte)1 : (sbyte)-1));
			});

			// Ranks: 1 the schools by pairings won, 2 the players by points in the match's rooms, 3 the players by likes; then the asker's own place.
			On(3525, (s, r) =>
			{
				InterMatch m = Inter(r.U64());
				byte type = r.U8();
				List<(uint school, uint user, int score)> rows = type == 1
					? m.schools.Select(x => (x[0], x[1], Wins(m, x[0]).Count)).ToList()
					: m.schools.SelectMany(x => x.Skip(1).Select(u => (x[0], u, type == 3 ? m.likes.Count(l => l.to == u) : m.rooms.Sum(room => room.score.ContainsKey(u) ? room.score[u] : 0)))).ToList();
				rows = rows.OrderByDescending(x => x.score).ToList();
				int own = type == 1 ? rows.FindIndex(x => x.school == data.Class(s.user.classID).school) : rows.FindIndex(x => x.user == s.user.id);
				s.Send(new Frame(13525).U64(m.id).U8(type).List(rows.Select((x, i) => (x, i)).ToList(), (f, x) => f.U16((ushort)(x.i + 1)).U32(x.x.school).U32(x.x.user).U16((ushort)x.x.score))
					.U16((ushort)(own + 1)));
			});

			// A school's record: each played stage's pairing with its score and opponent, and its places in the standings.
			On(3526, (s, r) =>
			{
				InterMatch m = Inter(r.U64());
				uint school = r.U32();
				List<(byte st, uint other)> played = PlayedStages(m).Select(st => (st, p: Pairs(m, st).FirstOrDefault(p => p.a[0] == school || p.b[0] == school)))
					.Where(x => x.p.a != null).Select(x => (x.st, x.p.a[0] == school ? x.p.b[0] : x.p.a[0])).ToList();
				Func<byte, byte> place = st => played.Any(x => x.st == st) ? (byte)(Standings(m, st).FindIndex(x => x[0] == school) + 1) : (byte)0;
				s.Send(new Frame(13526).U64(m.id).U8(m.state == 4 ? place(m.stage) : (byte)0).U8(place(0))
					.List(played, (f, x) => f.U8(x.st).U8(Points(m, x.st, school)).U8(Points(m, x.st, x.other)).U32(x.other).U8(Won(m, x.st, school) ? (byte)1 : (byte)0)));
			});

			// The selection's table: each school's pairings played, won and lost, its score, and whether it went on.
			On(3528, (s, r) =>
			{
				InterMatch m = Inter(r.U64());
				bool played = Played(m, 0);
				s.Send(new Frame(13528).U64(m.id).List(played ? Standings(m, 0) : m.schools, (f, x) =>
				{
					byte wins = played && Won(m, 0, x[0]) ? (byte)1 : (byte)0;
					f.U32(x[0]).Str(data.School(x[0]).name).U8(played ? (byte)1 : (byte)0).U8(wins).U8(played ? (byte)(1 - wins) : (byte)0).U16(played ? Points(m, 0, x[0]) : (ushort)0)
						.U8(played && GoesOn(m, 0, x[0]) ? (byte)1 : (byte)0);
				}));
			});
		}
	}
}
