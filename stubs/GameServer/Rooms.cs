// Stand-in for the game server: PVP rooms and the 1v1 duel, with its own robot opponent when no second pupil asks at the same time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;

namespace GameServer
{
	public class Room
	{
		public uint id;
		public uint book;
		public User owner;
		public User participant;
		public bool robot;
		public List<User> watchers = new List<User>();
		public bool started;
		public HashSet<uint> ready = new HashSet<uint>();
		public List<uint[]> questions = new List<uint[]>();
		public int index;
		public bool answered;
		public Dictionary<uint, int> hp = new Dictionary<uint, int>();
		public DateTime begin;
		public bool over;
		public Timer clock;
		/// <summary>The school match this duel belongs to, or null for PVP.</summary>
		public SchoolMatch match;
	}

	public partial class Server
	{
		public readonly Dictionary<uint, Room> rooms = new Dictionary<uint, Room>();
		uint nextRoom = 5001;
		uint nextRobot = 99001;
		(Session session, User user) waiting;
		/// <summary>Seconds a duel lasts (4 of them the countdown), its questions, the damage of an answer.</summary>
		public int duelSeconds = 124, duelQuestions = 8, damage = 25;
		/// <summary>How long an auto match waits for a second pupil before the robot takes the seat.</summary>
		public int matchWaitMs = 1500;
		public Random random = new Random();
		/// <summary>How long the robot thinks before it answers, in milliseconds.</summary>
		public int robotFrom = 4000, robotTo = 8000;

		Session SessionOf(User u)
		{
			return u == null ? null : Sessions().FirstOrDefault(s => s.user == u);
		}

		IEnumerable<User> Members(Room r)
		{
			return new[] { r.owner, r.participant }.Where(u => u != null).Concat(r.watchers);
		}

		/// <summary>A push to each of the users who is online.</summary>
		void ToUsers(IEnumerable<User> users, Frame f)
		{
			foreach (User u in users.ToList())
				SessionOf(u)?.Send(f);
		}

		void ToRoom(Room r, Frame f)
		{
			ToUsers(Members(r), f);
		}

		Frame Member(Frame f, User u, byte type, Room r)
		{
			ClassInfo c = data.Class(u.classID) ?? data.classes[0];
			int hp;
			r.hp.TryGetValue(u.id, out hp);
			return f.U32(u.id).U8(type).Str(u.name).U8(u.sex).U8(c.gradeNo).U8(c.classNo).U32(u.cloth).U32(u.pet).I32(hp);
		}

		Frame Members(Frame f, Room r)
		{
			List<(User u, byte t)> list = new List<(User, byte)> { (r.owner, 1) };
			if (r.participant != null)
				list.Add((r.participant, 2));
			list.AddRange(r.watchers.Select(w => (w, (byte)3)));
			return f.List(list, (g, m) => Member(g, m.u, m.t, r));
		}

		Room NewRoom(User owner, User participant, bool robot)
		{
			List<uint> books = BookIds();
			Room r = new Room { id = nextRoom++, book = books[random.Next(books.Count)], owner = owner, participant = participant, robot = robot };
			rooms[r.id] = r;
			return r;
		}

		void RegisterRooms()
		{
			// A second pupil asking while one waits makes a room for both; otherwise, after a
			// short wait, the robot takes the other seat.
			On(1010, (s, r) =>
			{
				User user = data.User(r.U32());
				if (waiting.user != null && waiting.user != user && waiting.session.client.Connected)
				{
					Room room = NewRoom(waiting.user, user, false);
					waiting.session.Send(new Frame(11010).I8(1).U32(room.id));
					s.Send(new Frame(11010).I8(1).U32(room.id));
					waiting = (null, null);
					return;
				}
				waiting = (s, user);
				System.Threading.Tasks.Task.Delay(matchWaitMs).ContinueWith(_ =>
				{
					lock (data)
					{
						if (waiting.user != user)
							return;
						waiting = (null, null);
						User bot = new User { id = nextRobot++, name = "机器人小智", classID = user.classID, sex = 1, type = 0 };
						Room room = NewRoom(user, bot, true);
						s.Send(new Frame(11010).I8(1).U32(room.id));
					}
				});
			});

			On(1300, (s, r) =>
			{
				User user = data.User(r.U32());
				Room room;
				if (!rooms.TryGetValue(r.U32(), out room))
					return;
				if (room.participant == user && !room.robot)
					SessionOf(room.owner)?.Send(Member(new Frame(11310), user, 2, room));
				s.Send(Members(new Frame(11300).U32(room.id).U32(room.book), room));
			});

			On(1311, (s, r) =>
			{
				r.U32();
				Room room;
				if (!rooms.TryGetValue(r.U32(), out room))
					return;
				r.U8();
				uint member = r.U32();
				ToRoom(room, new Frame(11311).U8(2).U32(member));
				if (room.participant != null && room.participant.id == member)
					room.participant = null;
				room.watchers.RemoveAll(w => w.id == member);
			});

			On(1312, (s, r) =>
			{
				User user = data.User(r.U32());
				Room room;
				if (!rooms.TryGetValue(r.U32(), out room) || room.owner != user)
					return;
				ToRoom(room, new Frame(11312).U32(room.id));
				rooms.Remove(room.id);
			});

			On(1320, (s, r) =>
			{
				User user = data.User(r.U32());
				Room room;
				if (!rooms.TryGetValue(r.U32(), out room) || room.owner != user || room.participant == null)
					return;
				Start(room);
				foreach (User u in new[] { room.owner, room.participant })
					SessionOf(u)?.Send(new Frame(11320));
			});

			// Each player's ready: the match info once every player is ready, then the first
			// question.
			On(1400, (s, r) =>
			{
				User user = data.User(r.U32());
				Room room;
				if (!rooms.TryGetValue(r.U32(), out room) || !room.started)
					return;
				room.ready.Add(user.id);
				if (room.robot)
					room.ready.Add(room.participant.id);
				if (!room.ready.Contains(room.owner.id) || !room.ready.Contains(room.participant.id))
					return;
				room.begin = DateTime.Now;
				room.clock = new Timer(_ => { lock (data) Over(room); }, null, duelSeconds * 1000, Timeout.Infinite);
				foreach (User u in Members(room))
					SessionOf(u)?.Send(Members(new Frame(11400).U32(room.id).U32(room.book), room).I32(duelSeconds).I32(duelSeconds).I32(room.questions.Count));
				Next(room, 0, 0, 0, 0);
			});

			// The first answer to a question counts: right punishes the other player, wrong the
			// one who answered; the game judged it, the server only applies it.
			On(1401, (s, r) =>
			{
				User user = data.User(r.U32());
				Room room;
				if (!rooms.TryGetValue(r.U32(), out room))
					return;
				ushort index = r.U16();
				sbyte right = r.I8();
				Answer(room, user.id, index, right);
			});

			On(3537, (s, r) =>
			{
				if (hearts)
					s.Send(new Frame(13537));
			});
		}

		void Start(Room room)
		{
			List<uint> ids = QuestionFile(room.book).SelectNodes("database/table/id").Cast<XmlNode>().Select(n => uint.Parse(n.InnerText)).OrderBy(_ => random.Next()).Take(duelQuestions).ToList();
			room.questions = ids.Select((q, i) => new uint[] { q, i == ids.Count - 1 ? 2u : 1u }).ToList();
			room.hp[room.owner.id] = room.hp[room.participant.id] = 100;
			room.started = true;
			room.index = 0;
		}

		void Answer(Room room, uint userID, int index, sbyte right)
		{
			if (room.over || room.answered || index != room.index)
				return;
			room.answered = true;
			uint other = userID == room.owner.id ? room.participant.id : room.owner.id;
			uint punished = right == 1 ? other : userID;
			int hurt = room.questions[room.index - 1][1] == 2 ? damage * 2 : damage;
			room.hp[punished] = Math.Max(0, room.hp[punished] - hurt);
			Next(room, userID, right, punished, hurt);
		}

		/// <summary>Sends what was answered and the next question (0 when the match is over).</summary>
		void Next(Room room, uint answerID, sbyte right, uint punished, int hurt)
		{
			bool end = room.hp.Values.Any(h => h == 0) || room.index >= room.questions.Count;
			room.index++;
			room.answered = false;
			uint next = end ? 0 : room.questions[room.index - 1][0];
			byte type = end ? (byte)0 : (byte)room.questions[room.index - 1][1];
			ToRoom(room, new Frame(11401).U32(answerID).U16((ushort)room.index).I8(right).U32(punished).I32(hurt).U32(next).U8(type));
			if (end)
			{
				Over(room);
				return;
			}
			if (room.robot)
			{
				int question = room.index;
				System.Threading.Tasks.Task.Delay(random.Next(robotFrom, robotTo)).ContinueWith(_ =>
				{
					lock (data)
						if (room.index == question && !room.answered)
							Answer(room, room.participant.id, question, random.Next(2) == 0 ? (sbyte)1 : (sbyte)-1);
				});
			}
		}

		/// <summary>The player with more HP wins; equal HP is a draw. The winner gets 10 gold and PVP score.</summary>
		void Over(Room room)
		{
			if (room.over)
				return;
			room.over = true;
			room.clock?.Dispose();
			int a = room.hp[room.owner.id], b = room.hp[room.participant.id];
			User winner = a >= b ? room.owner : room.participant, loser = winner == room.owner ? room.participant : room.owner;
			byte draw = a == b ? (byte)1 : (byte)0;
			int award = draw == 1 ? 0 : 10;
			winner.gold += (uint)award;
			if (draw == 0)
			{
				winner.pvpScore += 10;
				loser.pvpScore = loser.pvpScore >= 5 ? loser.pvpScore - 5 : 0;
			}
			ToRoom(room, new Frame(11402).U8(1).U8(draw).U32(winner.id).U32(loser.id).U32(winner.gold).U32(loser.gold)
				.U32(winner.pvpScore).U32(loser.pvpScore).I32(award).I32((int)(DateTime.Now - room.begin).TotalSeconds));
			rooms.Remove(room.id);
			if (room.match != null)
				SchoolDuelOver(room, winner);
		}

		/// <summary>A player whose connection closed in a duel: the other is told the opponent is gone, and wins a school duel.</summary>
		void Left(User user)
		{
			foreach (Room room in rooms.Values.Where(r => r.clock != null && !r.over && (r.owner == user || r.participant == user)).ToList())
			{
				room.over = true;
				room.clock?.Dispose();
				User other = room.owner == user ? room.participant : room.owner;
				SessionOf(other)?.Send(new Frame(11420));
				rooms.Remove(room.id);
				if (room.match != null)
					SchoolDuelOver(room, other);
			}
		}

		/// <summary>The owner puts a member out of the room: the member is told so, the rest that the member left; false when no such member is in the room.</summary>
		public bool Kick(uint roomID, uint member)
		{
			lock (data)
			{
				Room room;
				User kicked = rooms.TryGetValue(roomID, out room) ? Members(room).FirstOrDefault(u => u.id == member && u != room.owner) : null;
				if (kicked == null)
					return false;
				SessionOf(kicked)?.Send(new Frame(11311).U8(3).U32(member));
				if (room.participant == kicked)
					room.participant = null;
				room.watchers.Remove(kicked);
				ToRoom(room, new Frame(11311).U8(2).U32(member));
				return true;
			}
		}
	}
}
