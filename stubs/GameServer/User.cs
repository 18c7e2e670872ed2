// Stand-in for the game server: password, fingerprint and face registration, the pupil card, the bag, the rest check, and pushes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace GameServer
{
	public partial class Server
	{
		byte newTask;

		/// <summary>A book's name from the book list the content server serves.</summary>
		public string BookName(uint bookID)
		{
			XmlDocument xml = new XmlDocument();
			xml.Load(System.IO.Path.Combine(folder, "files", "books.xml"));
			foreach (XmlNode table in xml.SelectNodes("database/table"))
				if (table.SelectSingleNode("id").InnerText == bookID.ToString())
					return table.SelectSingleNode("bookname").InnerText;
			return string.Empty;
		}

		void RegisterUser()
		{
			On(2100, (s, r) =>
			{
				User user = data.User(r.U32());
				string pwd0 = r.Str();
				string pwd1 = r.Str();
				bool ok = user != null && PasswordHash(user) == pwd0;
				if (ok)
					user.passwordHash = pwd1;
				s.Send(new Frame(22100).I8(ok ? (sbyte)1 : (sbyte)0));
			});

			On(2101, (s, r) =>
			{
				User user = data.User(r.U32());
				r.Str();
				r.Str();
				string template = r.Str();
				if (user == null || template.Length == 0)
				{
					s.Send(new Frame(22101).I8(1).Str("没有读到指纹"));
					return;
				}
				user.finger = template;
				s.Send(new Frame(22101).I8(0).Str(string.Empty));
			});

			On(4000, (s, r) =>
			{
				User user = data.User(r.U32());
				byte[] frame;
				lock (uploads)
					uploads.TryGetValue((user == null ? 0 : user.id) + ".jpg", out frame);
				if (user != null && frame != null)
					user.face = Seen(frame);
				s.Send(new Frame(14000).I8(user != null && frame != null ? (sbyte)0 : (sbyte)1));
			});

			On(2151, (s, r) =>
			{
				User user = data.User(r.U32());
				ClassInfo c = data.Class(user.classID);
				List<uint> books = user.records.Where(x => x[2] > 0).Select(x => x[0]).Distinct().ToList();
				List<uint> last = Enumerable.Reverse(user.records).Select(x => x[0]).Distinct().Take(3).ToList();
				s.Send(new Frame(22151).Str(user.name).U8(c.gradeNo).U8(c.classNo).U32(user.star).U32((uint)books.Count)
					.List(last, (f, b) => f.U32(b).Str(BookName(b))).U8(user.sex).U32(user.cloth).U32(user.pet));
			});

			On(2110, (s, r) =>
			{
				User user = data.User(r.U32());
				s.Send(new Frame(22110).List(user.bag, (f, b) => f.U32(b[0]).U32(b[1])));
			});

			On(2111, (s, r) =>
			{
				User user = data.User(r.U32());
				uint cloth = r.U32();
				bool ok = user.bag.Any(b => b[0] == cloth && b[1] > 0);
				if (ok)
					user.cloth = cloth;
				s.Send(new Frame(22111).I8(ok ? (sbyte)1 : (sbyte)0).U32(user.cloth));
			});

			On(2112, (s, r) =>
			{
				User user = data.User(r.U32());
				uint pet = r.U32();
				bool ok = user.bag.Any(b => b[0] == pet && b[1] > 0);
				if (ok)
					user.pet = pet;
				s.Send(new Frame(22112).I8(ok ? (sbyte)1 : (sbyte)0).U32(user.pet));
			});

			// The rest check: when the play time is up (-1) the pupil owes the rest time before the
			// next login.
			On(1111, (s, r) =>
			{
				User user = data.User(r.U32());
				sbyte stopType = r.I8();
				if (user == null)
				{
					s.Send(new Frame(11111).I8(-1));
					return;
				}
				string rest;
				if (stopType == -1 && data.config.TryGetValue("restTime", out rest))
					user.restUntil = DateTime.Now.AddSeconds(int.Parse(rest));
				s.Send(new Frame(11111).I8(0));
			});
		}

		/// <summary>Pushes a new notice to every logged-in client.</summary>
		public void PushNotice(string note)
		{
			lock (data)
				data.notices.Add(note);
			foreach (Session s in Sessions().Where(x => x.user != null))
				s.Send(new Frame(22155).U8(1));
		}

		/// <summary>Pushes a new reading task to every logged-in client.</summary>
		public void PushTask()
		{
			newTask = 1;
			foreach (Session s in Sessions().Where(x => x.user != null))
				s.Send(new Frame(22304).U8(1));
		}
	}
}
