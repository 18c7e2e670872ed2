// Stand-in for the game server: the school by machine code, logging in and out, the login config, the heartbeat.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>Face codes issued to accounts the face reader matched, checked at login.</summary>
		readonly Dictionary<string, string> faceCodes = new Dictionary<string, string>();
		uint nextTourist = 90000;

		public static string MD5Hex(string s)
		{
			return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
		}

		/// <summary>What the game sends for a password: the MD5 of userID@jalvoto@password.</summary>
		public static string PasswordHash(User user)
		{
			return user.passwordHash ?? MD5Hex(user.id + "@jalvoto@" + user.password.ToLowerInvariant());
		}

		static int CompareVersion(string a, string b)
		{
			int[] x = a.Split('.').Select(s => int.TryParse(s, out int v) ? v : 0).ToArray();
			int[] y = b.Split('.').Select(s => int.TryParse(s, out int v) ? v : 0).ToArray();
			for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
			{
				int c = (i < x.Length ? x[i] : 0).CompareTo(i < y.Length ? y[i] : 0);
				if (c != 0)
					return c;
			}
			return 0;
		}

		/// <summary>Now inside the school's daily rest hours (hhmm, wrapping past midnight).</summary>
		static bool Resting(School school, DateTime now)
		{
			if (school == null || school.noPlayFrom == school.noPlayTo)
				return false;
			int t = now.Hour * 100 + now.Minute;
			return school.noPlayFrom < school.noPlayTo ? t >= school.noPlayFrom && t < school.noPlayTo : t >= school.noPlayFrom || t < school.noPlayTo;
		}

		/// <summary>What the camera saw in an uploaded frame: the text at its start.</summary>
		public static string Seen(byte[] frame)
		{
			int end = Array.IndexOf(frame, (byte)0);
			return Encoding.UTF8.GetString(frame, 0, end < 0 ? frame.Length : end);
		}

		void RegisterLogin()
		{
			// -1 while the pupil's school is in its rest hours.
			On(1000, (s, r) =>
			{
				log("heartbeat from " + (s.user == null ? "?" : s.user.account));
				ClassInfo c = s.user == null ? null : data.Class(s.user.classID);
				s.Send(new Frame(11000).I8(c != null && Resting(data.School(c.school), DateTime.Now) ? (sbyte)-1 : (sbyte)0));
			});

			On(2400, (s, r) =>
			{
				string mac = r.Str();
				Device device = data.devices.FirstOrDefault(d => d.mac == mac);
				School school = device == null ? null : data.School(device.school);
				ClassInfo cls = device == null ? null : data.Class(device.classID);
				s.Send(new Frame(22400).U32(school == null ? 0 : school.id).U8(school == null ? (byte)0 : school.type)
					.U8(school == null ? (byte)0 : school.specialFlag).U8(school == null ? (byte)0 : school.cameraFlag)
					.U32(cls == null ? 0 : cls.gradeID).U8(cls == null ? (byte)0 : cls.gradeNo)
					.U32(cls == null ? 0 : cls.id).U8(cls == null ? (byte)0 : cls.classNo));
			});

			On(2401, (s, r) =>
			{
				uint schoolID = r.U32();
				string mac = r.Str();
				string macNew = r.Str();
				School school = data.School(schoolID);
				string registered = macNew.Length > 0 ? macNew : mac;
				data.devices.RemoveAll(d => d.mac == mac || d.mac == registered);
				if (school != null)
					data.devices.Add(new Device { mac = registered, school = schoolID });
				log(school == null ? "machine " + registered + " not registered: no school " + schoolID : "machine " + registered + " registered to school " + schoolID);
				s.Send(new Frame(22401).U32(school == null ? 0 : schoolID).Str(registered).U8(school == null ? (byte)0 : school.specialFlag));
			});

			On(2001, (s, r) =>
			{
				User user = data.Account(r.Str());
				s.Send(new Frame(22001).I8(user == null ? (sbyte)0 : (sbyte)1).U32(user == null ? 0 : user.id));
			});

			On(2002, (s, r) =>
			{
				uint schoolID = r.U32();
				string pinyin = r.Str();
				List<User> found = data.users.Where(u => u.type == 0 && u.pinyin != null && u.pinyin.StartsWith(pinyin)
					&& data.Class(u.classID) != null && data.Class(u.classID).school == schoolID).ToList();
				s.Send(new Frame(22002).List(found, (f, u) => f.U32(u.id).Str(u.account).Str(u.name)
					.U8(data.Class(u.classID).gradeNo).U8(data.Class(u.classID).classNo)));
			});

			On(2003, (s, r) => Login(s, r.U8(), r.Str(), r.Str(), r.U32(), r.Str(), r.Str(), r.Str()));

			On(2005, (s, r) =>
			{
				r.U32();
				s.user = null;
				s.Send(new Frame(22005).U8(1).Str(data.touristQr));
			});

			On(2006, (s, r) =>
			{
				User user = data.User(r.U32()) ?? s.user;
				List<uint[]> bag = user == null ? new List<uint[]>() : user.bag;
				s.Send(new Frame(22006)
					.List(data.config.ToList(), (f, c) => f.Str(c.Key).Str(c.Value))
					.List(bag, (f, b) => f.U32(b[0]).U32(b[1]))
					.U8(data.notices.Count > 0 ? (byte)1 : (byte)0)
					.U8(newTask)
					.List(data.notices.Select((n, i) => new KeyValuePair<int, string>(i + 1, n)).ToList(), (f, n) => f.U32((uint)n.Key).U8(1).Str(n.Value)));
			});

			On(2007, (s, r) =>
			{
				r.U32();
				s.Send(new Frame(22007).List(data.copywriting, (f, c) => f.U16(ushort.Parse(c[0])).U8(byte.Parse(c[1])).Str(c[2])));
			});

			On(2010, (s, r) =>
			{
				r.U32();
				s.user = null;
				s.Send(new Frame(22010).I8(1));
			});

			On(4002, (s, r) =>
			{
				string facename = r.Str();
				uint schoolID = r.U32();
				byte[] frame;
				lock (uploads)
					uploads.TryGetValue(facename + ".jpg", out frame);
				if (frame == null)
				{
					s.Send(new Frame(14002).I8(1).Str(string.Empty).List(new List<User>(), (f, u) => { }));
					return;
				}
				string seen = Seen(frame);
				List<User> found = data.users.Where(u => u.face == seen && data.Class(u.classID) != null && data.Class(u.classID).school == schoolID).ToList();
				string code = Guid.NewGuid().ToString("N");
				foreach (User u in found)
					faceCodes[u.account] = code;
				s.Send(new Frame(14002).I8(0).Str(code).List(found, (f, u) => f.U32(u.id).Str(u.account).Str(u.name)
					.U8(data.Class(u.classID).gradeNo).U8(data.Class(u.classID).classNo)));
			});
		}

		void Login(Session s, byte action, string code, string pwd, uint schoolID, string platform, string machineCode, string version)
		{
			School school = data.School(schoolID);
			User user = null;
			sbyte result = 1;
			if (CompareVersion(version, data.minVersion) < 0)
				result = -4;
			else if (Resting(school, DateTime.Now))
				result = -6;
			else
			{
				switch (action)
				{
					case 1:
					case 4:
						user = data.Account(code);
						if (user == null || PasswordHash(user) != pwd)
							result = -1;
						break;
					case 2:
						user = data.users.FirstOrDefault(u => u.qrCode == code && code.Length > 0);
						if (user == null)
							result = -2;
						break;
					case 3:
						user = data.users.FirstOrDefault(u => u.finger == code && code.Length > 0);
						if (user == null)
							result = -3;
						break;
					case 5:
						user = data.Account(code);
						string issued;
						if (user == null || !faceCodes.TryGetValue(user.account, out issued) || issued != pwd)
							result = -7;
						break;
					case 7:
						ClassInfo cls = data.classes.FirstOrDefault(c => c.school == schoolID);
						if (school == null || school.type != 1 || cls == null)
							result = 0;
						else
						{
							user = new User { id = nextTourist++, account = "tourist", name = "体验用户", type = 2, classID = cls.id, qrCode = data.touristQr };
							data.users.Add(user);
						}
						break;
					default:
						result = 0;
						break;
				}
			}
			if (result == 1 && user.restUntil > DateTime.Now)
				result = -8;
			Frame f = new Frame(22003).I8(result);
			if (result != 1)
			{
				log("login refused: " + result);
				ushort restSecond = user == null || user.restUntil <= DateTime.Now ? (ushort)0 : (ushort)Math.Ceiling((user.restUntil - DateTime.Now).TotalSeconds);
				s.Send(f.U32(0).Str(string.Empty).Str(string.Empty).U32(0).Str(string.Empty).U8(0).U32(0).U8(0).U32(0).U8(0)
					.U32(0).U32(0).U8(0).U32(0).U32(0).U32(0).U32(0).U8(0).U8(0).Str(string.Empty)
					.U16(school == null ? (ushort)0 : school.noPlayFrom).U16(school == null ? (ushort)0 : school.noPlayTo)
					.U8(school != null && school.noPlayFrom > school.noPlayTo ? (byte)2 : (byte)1)
					.Str(string.Empty).U8(0).Str(string.Empty).U16(restSecond));
				return;
			}
			ClassInfo c = data.Class(user.classID);
			School home = data.School(c.school);
			s.user = user;
			log("login: " + user.account + " (" + user.name + ")");
			s.Send(f.U32(user.id).Str(user.account).Str(user.name).U32(home.id).Str(home.name).U8(user.type)
				.U32(c.gradeID).U8(c.gradeNo).U32(c.id).U8(c.classNo)
				.U32(user.gold).U32(user.star).U8(user.sex).U32(user.pet).U32(user.cloth)
				.U32(user.lastBookID).U32(user.lastChapterID)
				.U8(string.IsNullOrEmpty(user.finger) ? (byte)0 : (byte)1).U8(home.specialFlag)
				.Str(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))
				.U16(home.noPlayFrom).U16(home.noPlayTo).U8(home.noPlayFrom > home.noPlayTo ? (byte)2 : (byte)1)
				.Str(user.qrCode ?? string.Empty).U8(home.type).Str(home.name).U16(0));
		}
	}
}
