extern alias server;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace BookGame.Tests
{
    /// <summary>
    /// The server stand-in on free loopback ports, with its own copy of the data, and the start
    /// (player) as the pupil would run it, driven by its console commands.
    /// </summary>
    public sealed class Game : IDisposable
    {
        public readonly string serverData = Path.Combine(Path.GetTempPath(), "bookgame-test-" + Guid.NewGuid().ToString("N"));
        public readonly string playerData;
        public readonly server::GameServer.Server server;
        Process player;
        readonly BlockingCollection<string> lines = new BlockingCollection<string>();
        public readonly StringBuilder log = new StringBuilder();

        public Game()
        {
            Copy(Path.Combine(AppContext.BaseDirectory, "data"), serverData);
            playerData = serverData + "-player";
            server = new server::GameServer.Server(serverData);
            server.log = s => { lock (log) log.AppendLine("server: " + s); };
            server.Start(0, 0);
        }

        static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from))
                System.IO.File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(from))
                Copy(d, Path.Combine(to, Path.GetFileName(d)));
        }

        public string FilePath(string path)
        {
            return Path.Combine(serverData, "files", path);
        }

        /// <summary>Starts the player; the device is a school's (its MAC registered) unless told otherwise.</summary>
        public void Start(string mac = "02:00:00:00:00:01", float speed = 4)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet");
            foreach (string a in new[] { Path.Combine(AppContext.BaseDirectory, "player.dll"), "--tcp", "127.0.0.1:" + server.tcpPort,
                "--http", "http://127.0.0.1:" + server.httpPort + "/", "--data", playerData, "--mac", mac, "--speed", speed.ToString(System.Globalization.CultureInfo.InvariantCulture) })
                info.ArgumentList.Add(a);
            info.RedirectStandardInput = info.RedirectStandardOutput = info.RedirectStandardError = true;
            info.StandardOutputEncoding = info.StandardErrorEncoding = Encoding.UTF8;
            info.StandardInputEncoding = new UTF8Encoding(false);
            player = Process.Start(info);
            player.OutputDataReceived += (s, e) => { if (e.Data != null) lines.Add(e.Data); };
            player.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (log) log.AppendLine(e.Data); };
            player.BeginOutputReadLine();
            player.BeginErrorReadLine();
        }

        /// <summary>Runs the commands, then returns what they printed and the screen after them.</summary>
        public string Do(params string[] commands)
        {
            foreach (string c in commands)
                player.StandardInput.WriteLine(c);
            player.StandardInput.WriteLine("screen");
            player.StandardInput.Flush();
            StringBuilder sb = new StringBuilder();
            string line;
            while (true)
            {
                Assert.True(lines.TryTake(out line, 60000), "the player printed nothing for a minute:\n" + sb + Log());
                if (line == "--")
                    return sb.ToString();
                sb.AppendLine(line);
            }
        }

        /// <summary>Waits (game seconds) until the screen shows the text, then returns the screen.</summary>
        public string Until(string text, int seconds = 20)
        {
            string screen = string.Empty;
            for (int i = 0; i < seconds * 2; i++)
            {
                screen = Do("wait 0.5");
                if (screen.Contains(text))
                    return screen;
            }
            Assert.Fail("the screen never showed " + text + ":\n" + screen + Log());
            return screen;
        }

        public string Log()
        {
            lock (log)
                return log.ToString();
        }

        /// <summary>Logs in with an account and password from the login screen.</summary>
        public string Login(string account, string password)
        {
            Until("btnLogin");
            Do("type inputStudentID " + account, "type inputPassword " + password, "click btnLogin");
            return Do("wait 1");
        }

        public void Quit()
        {
            if (player != null && !player.HasExited)
            {
                player.StandardInput.WriteLine("quit");
                player.StandardInput.Flush();
                if (!player.WaitForExit(10000))
                    player.Kill();
            }
            player = null;
            while (lines.TryTake(out _))
            {
            }
        }

        public void Dispose()
        {
            Quit();
            server.Stop();
            try
            {
                Directory.Delete(serverData, true);
                Directory.Delete(playerData, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
