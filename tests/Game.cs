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
        readonly Pupil pupil;
        public readonly StringBuilder log = new StringBuilder();

        /// <summary>A new game, its server's data prepared first, started on the device and logged in: at the main screen.</summary>
        public static Game AtMainScreen(string account = "stu10001", string mac = "02:00:00:00:00:01", Action<Game> prepare = null, string password = "abc123")
        {
            Game game = new Game();
            if (prepare != null)
                prepare(game);
            game.Start(mac);
            game.Login(account, password);
            game.Until("labelName");
            return game;
        }

        public Game()
        {
            Copy(Path.Combine(AppContext.BaseDirectory, "data"), serverData);
            playerData = serverData + "-player";
            server = new server::GameServer.Server(serverData);
            server.log = s => { lock (log) log.AppendLine("server: " + s); };
            server.Start(0, 0);
            pupil = new Pupil(this);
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
            pupil.Start(playerData, mac, speed);
        }

        /// <summary>The pupil Start starts.</summary>
        public Pupil First
        {
            get { return pupil; }
        }

        /// <summary>A second pupil on another device, with its own data folder.</summary>
        public Pupil Another(string mac, float speed = 4)
        {
            Pupil other = new Pupil(this);
            other.Start(playerData + "-" + mac.Replace(":", ""), mac, speed);
            return other;
        }

        public string Do(params string[] commands)
        {
            return pupil.Do(commands);
        }

        public string Until(string text, int seconds = 20)
        {
            return pupil.Until(text, seconds);
        }

        public string Login(string account, string password)
        {
            return pupil.Login(account, password);
        }

        public string Expect(string text, params string[] commands)
        {
            return pupil.Expect(text, commands);
        }

        public void Quit(bool kill = false)
        {
            pupil.Quit(kill);
        }

        public string Log()
        {
            lock (log)
                return log.ToString();
        }

        public void Dispose()
        {
            Quit();
            server.Stop();
            foreach (string d in Directory.GetDirectories(Path.GetTempPath(), Path.GetFileName(serverData) + "*"))
            {
                try
                {
                    Directory.Delete(d, true);
                }
                catch (IOException)
                {
                }
            }
        }
    }

    /// <summary>A start of the player (the game as a pupil runs it), driven by its console commands.</summary>
    public sealed class Pupil
    {
        readonly Game game;
        Process player;
        readonly BlockingCollection<string> lines = new BlockingCollection<string>();

        internal Pupil(Game game)
        {
            this.game = game;
        }

        internal void Start(string data, string mac, float speed)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet");
            foreach (string a in new[] { Path.Combine(AppContext.BaseDirectory, "player.dll"), "--tcp", "127.0.0.1:" + game.server.tcpPort,
                "--http", "http://127.0.0.1:" + game.server.httpPort + "/", "--data", data, "--mac", mac, "--speed", speed.ToString(System.Globalization.CultureInfo.InvariantCulture) })
                info.ArgumentList.Add(a);
            info.RedirectStandardInput = info.RedirectStandardOutput = info.RedirectStandardError = true;
            info.StandardOutputEncoding = info.StandardErrorEncoding = Encoding.UTF8;
            info.StandardInputEncoding = new UTF8Encoding(false);
            player = Process.Start(info);
            player.OutputDataReceived += (s, e) => { if (e.Data != null) lines.Add(e.Data); };
            player.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (game.log) game.log.AppendLine(e.Data); };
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
                Assert.True(lines.TryTake(out line, 60000), "the player printed nothing for a minute:\n" + sb + game.Log());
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
            Assert.Fail("the screen never showed " + text + ":\n" + screen + game.Log());
            return screen;
        }

        /// <summary>Runs the commands, then waits until the screen shows the text.</summary>
        public string Expect(string text, params string[] commands)
        {
            string shown = Do(commands);
            return shown.Contains(text) ? shown : Until(text);
        }

        /// <summary>Logs in with an account and password from the login screen.</summary>
        public string Login(string account, string password)
        {
            Until("btnLogin");
            Do("type inputStudentID " + account, "type inputPassword " + password, "click btnLogin");
            return Do("wait 1");
        }

        /// <summary>Quits; kill ends the process at once, as a dropped device would.</summary>
        public void Quit(bool kill = false)
        {
            if (player != null && !player.HasExited)
            {
                if (!kill)
                {
                    player.StandardInput.WriteLine("quit");
                    player.StandardInput.Flush();
                }
                if (kill || !player.WaitForExit(10000))
                    player.Kill();
                player.WaitForExit();
            }
            player = null;
            while (lines.TryTake(out _))
            {
            }
        }
    }
}
