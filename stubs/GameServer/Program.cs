// Stand-in for the game server and the content server: the console program. Typed commands push to the clients.
using System;
using System.IO;
using System.Linq;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int tcpPort = 9000, httpPort = 9001;
			string folder = Path.Combine(AppContext.BaseDirectory, "data");
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--tcp")
					tcpPort = int.Parse(args[i + 1]);
				else if (args[i] == "--http")
					httpPort = int.Parse(args[i + 1]);
				else if (args[i] == "--data")
					folder = args[i + 1];
			}
			Server server = new Server(folder);
			server.Start(tcpPort, httpPort);
			Console.WriteLine("game server on 127.0.0.1:" + server.tcpPort + ", files on http://127.0.0.1:" + server.httpPort + "/");
			Console.WriteLine("commands: notice TEXT, task, advance MATCH, kick ROOM MEMBER, hearts on|off, close, stop, start, quit");
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] parts = line.Trim().Split(' ', 2);
				string[] ids = parts.Length > 1 ? parts[1].Split(' ') : new string[0];
				uint id, member;
				switch (parts[0])
				{
					case "notice":
						server.PushNotice(parts.Length > 1 ? parts[1] : string.Empty);
						break;
					case "task":
						server.PushTask();
						break;
					case "advance":
						if (ids.Length == 1 && uint.TryParse(ids[0], out id) && server.data.schoolMatches.Any(m => m.id == id))
							server.Advance(id);
						else if (ids.Length == 1 && uint.TryParse(ids[0], out id) && server.data.interMatches.Any(m => m.id == id))
							server.AdvanceInter(id);
						else
							Console.WriteLine("no match " + (parts.Length > 1 ? parts[1] : "given") + ": advance MATCH takes a school or inter-school match's id");
						break;
					case "kick":
						if (ids.Length != 2 || !uint.TryParse(ids[0], out id) || !uint.TryParse(ids[1], out member) || !server.Kick(id, member))
							Console.WriteLine("kick ROOM MEMBER: no such room, or no such member in it but its owner");
						break;
					case "hearts":
						server.hearts = parts.Length < 2 || parts[1] != "off";
						break;
					case "close":
						foreach (Session s in server.Sessions())
							s.Close();
						break;
					case "stop":
						server.StopTcp();
						break;
					case "start":
						server.StartTcp();
						break;
					case "quit":
						server.Stop();
						return;
				}
			}
			System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
		}
	}
}
