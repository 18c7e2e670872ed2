// Stand-in for the game server and the content server: TCP for the game's messages, HTTP for the files, both on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
	/// <summary>One connected game client.</summary>
	public class Session
	{
		public readonly TcpClient client;
		readonly Stream stream;
		public User user;

		public Session(TcpClient client)
		{
			this.client = client;
			stream = client.GetStream();
		}

		public void Send(Frame frame)
		{
			byte[] bytes = frame.Bytes();
			lock (this)
			{
				try
				{
					stream.Write(bytes, 0, bytes.Length);
				}
				catch (Exception)
				{
				}
			}
		}

		public void Close()
		{
			client.Close();
		}

		internal byte[] ReadFrame()
		{
			byte[] head = ReadFully(4);
			if (head == null)
				return null;
			uint len = 0;
			new ByteArray(head).read(ref len);
			byte[] rest = ReadFully((int)len);
			if (rest == null)
				return null;
			byte[] frame = new byte[4 + len];
			Array.Copy(head, frame, 4);
			Array.Copy(rest, 0, frame, 4, len);
			return frame;
		}

		byte[] ReadFully(int count)
		{
			byte[] buf = new byte[count];
			int got = 0;
			while (got < count)
			{
				int n = stream.Read(buf, got, count - got);
				if (n <= 0)
					return null;
				got += n;
			}
			return buf;
		}
	}

	public delegate void Handler(Session session, Request request);

	public partial class Server
	{
		public readonly Data data;
		public readonly string folder;
		readonly Dictionary<uint, Handler> handlers = new Dictionary<uint, Handler>();
		public readonly List<Session> sessions = new List<Session>();
		TcpListener tcp;
		HttpListener http;
		public int tcpPort;
		public int httpPort;
		public Action<string> log = s => Console.WriteLine(s);
		/// <summary>What the face reader uploaded, by file name.</summary>
		public readonly Dictionary<string, byte[]> uploads = new Dictionary<string, byte[]>();

		public Server(string folder)
		{
			this.folder = folder;
			data = Data.Load(folder);
			RegisterLogin();
			RegisterUser();
			RegisterPvp();
			RegisterBooks();
			RegisterRooms();
			RegisterSchoolPK();
			RegisterInterscholastic();
			RegisterInterRooms();
		}

		void On(uint id, Handler handler)
		{
			handlers[id] = handler;
		}

		public void Start(int tcpPort, int httpPort)
		{
			tcp = new TcpListener(IPAddress.Loopback, tcpPort);
			tcp.Start();
			this.tcpPort = ((IPEndPoint)tcp.LocalEndpoint).Port;
			new Thread(AcceptLoop) { IsBackground = true }.Start();
			StartHttp(httpPort);
		}

		/// <summary>Stops taking game connections and closes the ones open; files are still served.</summary>
		public void StopTcp()
		{
			tcp.Stop();
			foreach (Session s in Sessions())
				s.Close();
		}

		public void StartTcp()
		{
			tcp = new TcpListener(IPAddress.Loopback, tcpPort);
			tcp.Start();
			new Thread(AcceptLoop) { IsBackground = true }.Start();
		}

		public List<Session> Sessions()
		{
			lock (sessions)
				return sessions.ToList();
		}

		void AcceptLoop()
		{
			TcpListener listener = tcp;
			while (true)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				Session session = new Session(client);
				lock (sessions)
					sessions.Add(session);
				new Thread(() => Serve(session)) { IsBackground = true }.Start();
			}
		}

		void Serve(Session session)
		{
			try
			{
				while (true)
				{
					byte[] frame = session.ReadFrame();
					if (frame == null)
						break;
					if (!Request.Valid(frame))
					{
						log("bad check on a frame, dropped");
						continue;
					}
					Request request = new Request(frame);
					Handler handler;
					if (!handlers.TryGetValue(request.id, out handler))
					{
						log("no handler for " + request.id);
						continue;
					}
					lock (data)
						handler(session, request);
				}
			}
			catch (Exception e)
			{
				log("session: " + e);
			}
			lock (sessions)
				sessions.Remove(session);
			session.Close();
			if (session.user != null)
				lock (data)
					Left(session.user);
		}

		public void Stop()
		{
			StopTcp();
			http.Stop();
		}
	}
}
