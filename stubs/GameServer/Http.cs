// Stand-in for the content server: serves data/files over HTTP and takes the face reader's and the log's uploads.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
	public partial class Server
	{
		void StartHttp(int port)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			httpPort = port;
			http = new HttpListener();
			http.Prefixes.Add("http://127.0.0.1:" + port + "/");
			http.Start();
			new Thread(HttpLoop) { IsBackground = true }.Start();
		}

		void HttpLoop()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = http.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => Answer(context));
			}
		}

		void Answer(HttpListenerContext context)
		{
			HttpListenerResponse response = context.Response;
			try
			{
				string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
				if (context.Request.HttpMethod == "POST")
				{
					byte[] body;
					using (MemoryStream ms = new MemoryStream())
					{
						context.Request.InputStream.CopyTo(ms);
						body = ms.ToArray();
					}
					if (path == "face")
						TakeUpload(body);
					log("POST /" + path + " " + body.Length + " bytes");
					response.StatusCode = 200;
				}
				else
				{
					string file = Path.GetFullPath(Path.Combine(folder, "files", path));
					if (!file.StartsWith(Path.GetFullPath(Path.Combine(folder, "files"))) || !File.Exists(file))
					{
						response.StatusCode = 404;
					}
					else
					{
						byte[] bytes = File.ReadAllBytes(file);
						response.ContentLength64 = bytes.Length;
						response.OutputStream.Write(bytes, 0, bytes.Length);
					}
					log("GET /" + path + " " + response.StatusCode);
				}
			}
			catch (Exception e)
			{
				log("http: " + e.Message);
				response.StatusCode = 500;
			}
			response.Close();
		}

		/// <summary>A multipart upload of one file: its name from the part's header, its bytes after it.</summary>
		void TakeUpload(byte[] body)
		{
			string text = Encoding.Latin1.GetString(body);
			int nameAt = text.IndexOf("filename=\"", StringComparison.Ordinal);
			if (nameAt < 0)
				return;
			nameAt += 10;
			string name = text.Substring(nameAt, text.IndexOf('"', nameAt) - nameAt);
			int start = text.IndexOf("\r\n\r\n", nameAt, StringComparison.Ordinal) + 4;
			int end = text.LastIndexOf("\r\n--", StringComparison.Ordinal);
			byte[] file = new byte[Math.Max(0, end - start)];
			Array.Copy(body, start, file, 0, file.Length);
			lock (uploads)
				uploads[name] = file;
		}
	}
}
