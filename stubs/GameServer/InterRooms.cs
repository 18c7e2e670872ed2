// Stand-in for the game server: an inter-school round — the invitation, each pairing's answering room with its answerers, lives, points and watchers, and the pairing's result.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;

namespace GameServer
{
	public class InterRoom
	{
		public ulong id;
		public InterMatch match;
		public byte stage;
		/// <summary>Each school: its id, then its players.</summary>
		public uint[] a, b;
		public List<uint> questions = new List<uint>();
		/// <summary>The question asked, from 1; 0 before play starts.</summary>
		public int index;
		public Dictionary<uint, byte> hp = new Dictionary<uint, byte>(), score = new Dictionary<uint, byte>();
		public byte scoreA, scoreB;
		/// <summary>The players in the room.</summary>
		public HashSet<uint> ready = new HashSet<uint>();
		public List<User> watchers = new List<User>();
		public DateTime start;
		/// <summary>The play's last news, for who comes in late.</summary>
		public Frame last;
		public uint winner, mvp;
		public bool over;
	}

	public partial class Server
	{
		ulong nextInterRoom = 7001;
		/// <summary>
		/// Seconds from the invitation to the round's begin, from the begin to the first question
		/// (the game loads meanwhile), and a room's time; the questions a room asks, a player's lives.
		/// </summary>
		public int interPrepareSeconds = 15, interLoadSeconds = 3, interSeconds = 300, interQuestions = 10, interHp = 3;
		/// <summary>Whether heartbeats are answered.</summary>
		public bool hearts = true;

		InterRoom InterRoomOf(ulong id)
		{
			return data.interMatches.SelectMany(m => m.rooms).FirstOrDefault(r => r.id == id);
		}

		static uint[] SchoolIn(InterRoom r, uint user)
		{
			return r.a.Skip(1).Contains(user) ? r.a : r.b.Skip(1).Contains(user) ? r.b : null;
		}

		/// <summary>
		/// A player's state: 0 out of lives, -1 not in the room, else 2 for the school's first
		/// player in the room with lives (its answerer), 3 for the next, 1 for the others.
		/// </summary>
		static sbyte State(InterRoom r, uint[] school, uint user)
		{
			List<uint> turn = school.Skip(1).Where(u => r.hp[u] > 0 && r.ready.Contains(u)).ToList();
			return r.hp[user] == 0 ? (sbyte)0 : !r.ready.Contains(user) ? (sbyte)-1 : turn.IndexOf(user) == 0 ? (sbyte)2 : turn.IndexOf(user) == 1 ? (sbyte)3 : (sbyte)1;
		}

		static bool Out(InterRoom r, uint[] school)
		{
			return school.Skip(1).All(u => r.hp[u] == 0);
		}

		static IEnumerable<uint> Players(InterRoom r)
		{
			return r.a.Skip(1).Concat(r.b.Skip(1));
		}

		static uint Answerer(InterRoom r, uint[] school)
		{
			return school.Skip(1).FirstOrDefault(u => State(r, school, u) == 2);
		}

		/// <summary>The title a pupil's stars earn, as the game's title table gives them.</summary>
		static uint Title(User u)
		{
			return u.star >= 60 ? 4u : u.star >= 30 ? 3u : u.star >= 10 ? 2u : 1u;
		}

		void ToInterRoom(InterRoom r, Frame f)
		{
			ToUsers(r.ready.Select(id => data.User(id)).Concat(r.watchers), f);
		}

		Frame RoomInfo(InterRoom r)
		{
			int left = r.index == 0 ? interSeconds : Math.Max(0, interSeconds - (int)(DateTime.Now - r.start).TotalSeconds);
			Frame f = new Frame(23530).U64(r.id).List(r.match.books, (g, b) => g.U32(b)).U16((ushort)r.questions.Count).U16((ushort)r.index).U16((ushort)interSeconds).F32(left);
			foreach (uint[] x in new[] { r.a, r.b })
				f.U32(x[0]).Str(data.School(x[0]).name).U8(x == r.a ? r.scoreA : r.scoreB).List(x.Skip(1).Select(id => data.User(id)).ToList(), (g, u) => g.U32(u.id).Str(u.name).U32(u.cloth)
					.U8(u.sex).U32(u.pet).U8(data.Class(u.classID).gradeNo).U8(data.Class(u.classID).classNo).I8(State(r, x, u.id)).U8(r.score[u.id]).U8(r.hp[u.id]).U32(Title(u)));
			return f;
		}

		Frame States(InterRoom r)
		{
			List<(uint[] school, uint user)> all = r.a.Skip(1).Select(u => (r.a, u)).Concat(r.b.Skip(1).Select(u => (r.b, u))).ToList();
			return new Frame(23532).U64(r.id).List(all, (f, x) => f.U32(x.user).I8(State(r, x.school, x.user)).U8(r.score[x.user]).U8(r.hp[x.user]));
		}

		/// <summary>The players of the stage's pairings are invited; the round begins when the time comes.</summary>
		void Invite(InterMatch m)
		{
			m.begin = DateTime.Now.AddSeconds(interPrepareSeconds);
			PushInterState(m);
			Frame f = new Frame(23520).U64(m.id).Str(m.name).U8(m.gradeNo).U8(m.stage).Str(m.begin.ToString("yyyyMMddHHmmss"));
			ToUsers(Pairs(m, m.stage).SelectMany(p => p.a.Skip(1).Concat(p.b.Skip(1))).Select(id => data.User(id)), f);
			Task.Delay(interPrepareSeconds * 1000).ContinueWith(_ => { lock (data) Begin(m); });
		}

		/// <summary>A room for each pairing, its questions from the match's books; its players are called in.</summary>
		void Begin(InterMatch m)
		{
			m.state = 2;
			List<uint> ids = m.books.SelectMany(b => QuestionFile(b).SelectNodes("database/table/id").Cast<XmlNode>().Select(n => uint.Parse(n.InnerText))).ToList();
			List<InterRoom> begun = Pairs(m, m.stage).Select(p => new InterRoom { id = nextInterRoom++, match = m, stage = m.stage, a = p.a, b = p.b,
				questions = ids.OrderBy(_ => random.Next()).Take(interQuestions).ToList() }).ToList();
			foreach (InterRoom r in begun)
			{
				foreach (uint u in Players(r))
				{
					r.hp[u] = (byte)interHp;
					r.score[u] = 0;
				}
				m.rooms.Add(r);
			}
			PushInterState(m);
			foreach (InterRoom r in begun)
			{
				ToUsers(Players(r).Select(id => data.User(id)), new Frame(23521).U64(m.id).U8(m.state).U64(r.id));
				Task.Delay(interLoadSeconds * 1000).ContinueWith(_ => { lock (data) Play(r); });
				Task.Delay((interLoadSeconds + interSeconds) * 1000).ContinueWith(_ => { lock (data) EndRoom(r); });
			}
		}

		void Play(InterRoom r)
		{
			if (r.over)
				return;
			r.start = DateTime.Now;
			r.index = 1;
			Tell(r, 0, 0);
		}

		/// <summary>
		/// What was answered (by nobody at first) and the points, with the next question, 0 once
		/// the room is over; the players' states; the pairing's score to the schools.
		/// </summary>
		void Tell(InterRoom r, uint answerID, sbyte right)
		{
			r.last = new Frame(23531).U64(r.id).U16((ushort)r.index).U32(answerID).I8(right).U8(r.scoreA).U8(r.scoreB).U32(r.over ? 0 : r.questions[r.index - 1]);
			ToInterRoom(r, r.last);
			ToInterRoom(r, States(r));
			ToSchools(r.match, Pk(new Frame(23522).U64(r.match.id).U8(r.stage), r.match, r.stage, (r.a, r.b)));
		}

		/// <summary>
		/// The room ends: a school with no lives left loses, else the one with more points wins, the
		/// first on a tie; the best player is the one with most points. Once every room of the stage
		/// is over, the stage is played.
		/// </summary>
		void EndRoom(InterRoom r, uint answerID = 0, sbyte right = 0)
		{
			if (r.over)
				return;
			r.over = true;
			r.winner = Out(r, r.a) ? r.b[0] : Out(r, r.b) ? r.a[0] : r.scoreA >= r.scoreB ? r.a[0] : r.b[0];
			r.mvp = r.score.OrderByDescending(x => x.Value).First().Key;
			r.index = Math.Max(r.index, 1);
			Tell(r, answerID, right);
			if (r.match.rooms.Where(x => x.stage == r.stage).All(x => x.over))
				StagePlayed(r.match);
		}

		void RegisterInterRooms()
		{
			// A player, or else a watcher, comes in: the room as it stands and its last news.
			On(3530, (s, r) =>
			{
				InterRoom room = InterRoomOf(r.U64());
				if (room == null || room.over)
					return;
				ClassInfo c = data.Class(s.user.classID);
				if (SchoolIn(room, s.user.id) != null)
					room.ready.Add(s.user.id);
				else if (!room.watchers.Contains(s.user))
				{
					ToInterRoom(room, new Frame(23535).U64(room.id).U32(s.user.id).Str(s.user.name).U8(s.user.sex).U32(s.user.cloth).U8(c.gradeNo).U8(c.classNo).Str(data.School(c.school).name));
					room.watchers.Add(s.user);
				}
				s.Send(RoomInfo(room));
				if (room.last != null)
					s.Send(room.last);
				ToInterRoom(room, States(room));
			});

			// The first answer to the question counts, from a school's answerer: right wins a point
			// and costs the other school's answerer a life, wrong costs the answerer one.
			On(3531, (s, r) =>
			{
				InterRoom room = InterRoomOf(r.U64());
				ushort index = r.U16();
				sbyte right = r.I8();
				uint[] mine = room == null ? null : SchoolIn(room, s.user.id);
				if (mine == null || room.over || index != room.index || Answerer(room, mine) != s.user.id)
					return;
				uint other = Answerer(room, mine == room.a ? room.b : room.a);
				if (right == 1)
				{
					room.score[s.user.id]++;
					if (mine == room.a)
						room.scoreA++;
					else
						room.scoreB++;
					if (other != 0)
						room.hp[other]--;
				}
				else
					room.hp[s.user.id]--;
				room.index++;
				if (room.index > room.questions.Count || Out(room, room.a) || Out(room, room.b))
					EndRoom(room, s.user.id, right);
				else
					Tell(room, s.user.id, right);
			});
		}
	}
}
