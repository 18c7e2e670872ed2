// Stand-in for the game server: the PVP hall and the PVP ranking of a grade.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		Frame Player(Frame f, User u, uint rank)
		{
			ClassInfo c = data.Class(u.classID);
			return f.U32(u.id).Str(u.name).U32(c.school).U32(c.gradeID).U8(c.gradeNo).U32(c.id).U8(c.classNo)
				.U32(u.cloth).U8(u.sex).U32(u.pvpScore).U32(rank);
		}

		void RegisterPvp()
		{
			On(1001, (s, r) =>
			{
				User user = data.User(r.U32());
				s.Send(new Frame(11001).I8(user == null ? (sbyte)0 : (sbyte)1).U32(user == null ? 0 : user.pvpScore)
					.U32(user == null ? 0 : user.star).List(BookIds(), (f, b) => f.U32(b)));
			});

			On(1005, (s, r) =>
			{
				r.U32();
				s.Send(new Frame(11005).I8(1));
			});

			// The grade's pupils by PVP score, highest first, and the asker's own place.
			On(1002, (s, r) =>
			{
				User self = data.User(r.U32());
				r.U32();
				uint gradeID = r.U32();
				List<User> ranked = data.users.Where(u => u.type == 0 && data.Class(u.classID).gradeID == gradeID)
					.OrderByDescending(u => u.pvpScore).ThenBy(u => u.id).ToList();
				Frame f = new Frame(11002).List(ranked.Select((u, i) => (u, i)).ToList(), (x, p) => Player(x, p.u, (uint)p.i + 1));
				int place = ranked.IndexOf(self);
				s.Send(Player(f, self, (uint)(place + 1)));
			});
		}

		/// <summary>The ids of the books the content server lists.</summary>
		public List<uint> BookIds()
		{
			System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
			xml.Load(System.IO.Path.Combine(folder, "files", "books.xml"));
			return xml.SelectNodes("database/table").Cast<System.Xml.XmlNode>().Select(t => uint.Parse(t.SelectSingleNode("id").InnerText)).ToList();
		}
	}
}
