// Stand-in for the game server: its data (school, classes, pupils, items, settings), read from data/server.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public class School
	{
		public uint id;
		public string name;
		public byte type;
		public byte specialFlag;
		public byte cameraFlag;
		/// <summary>Daily rest hours as hhmm, e.g. 2200 to 600; 0 and 0 for none.</summary>
		public ushort noPlayFrom;
		public ushort noPlayTo;
	}

	public class ClassInfo
	{
		public uint id;
		public uint school;
		public uint gradeID;
		public byte gradeNo;
		public byte classNo;
	}

	public class Device
	{
		public string mac;
		public uint school;
		public uint classID;
	}

	public class User
	{
		public uint id;
		public string account;
		public string name;
		public string pinyin;
		public string password;
		/// <summary>Set when the password is changed: the hash the game sent.</summary>
		public string passwordHash;
		/// <summary>0 pupil, 1 teacher, 2 tourist.</summary>
		public byte type;
		public uint classID;
		public byte sex;
		public uint gold;
		public uint star;
		public uint pet;
		public uint cloth;
		public string qrCode;
		public string finger;
		public string face;
		public List<uint> teaches = new List<uint>();
		public List<uint[]> bag = new List<uint[]>();
		public uint lastBookID;
		public uint lastChapterID;
		public uint pvpScore;
		/// <summary>School PK score: right selection answers and duels won.</summary>
		public uint pkScore;
		/// <summary>Chapters played: book, chapter, best stars.</summary>
		public List<uint[]> records = new List<uint[]>();
		/// <summary>Rest the pupil still owes before logging in again, until this time.</summary>
		public DateTime restUntil;
	}

	public class Data
	{
		public string minVersion = "1.0.0";
		public List<School> schools = new List<School>();
		public List<ClassInfo> classes = new List<ClassInfo>();
		public List<Device> devices = new List<Device>();
		public List<User> users = new List<User>();
		public Dictionary<string, string> config = new Dictionary<string, string>();
		public List<string> notices = new List<string>();
		public List<string[]> copywriting = new List<string[]>();
		public string touristQr = string.Empty;
		public List<Exam> exams = new List<Exam>();
		public List<SchoolMatch> schoolMatches = new List<SchoolMatch>();
		public List<InterMatch> interMatches = new List<InterMatch>();

		public static Data Load(string folder)
		{
			JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };
			return JsonSerializer.Deserialize<Data>(File.ReadAllText(Path.Combine(folder, "server.json")), options);
		}

		public School School(uint id) { return schools.FirstOrDefault(s => s.id == id); }
		public ClassInfo Class(uint id) { return classes.FirstOrDefault(c => c.id == id); }
		public User User(uint id) { return users.FirstOrDefault(u => u.id == id); }
		public User Account(string account) { return users.FirstOrDefault(u => string.Equals(u.account, account, StringComparison.OrdinalIgnoreCase)); }
	}
}
