/*
 * Runs a headless session: settings are applied, the log goes to standard error, the scene is
 * built, and then a fixed-step frame loop runs until quit. A background thread feeds standard
 * input lines into a blocking collection. The loop takes commands only between frames, so the
 * scene is touched from the main thread alone and each command sees a finished frame.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The start: applies the settings, builds the scene and runs frames (about 30 a second, the
    /// clock sped up by --speed) until quit, running the commands read from standard input
    /// between frames. The game's log goes to standard error.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Settings settings = Settings.From(args);
            settings.Apply();
            // Standard output then carries only command replies, which keeps them easy to read for
            // a driving process.
            UnityEngine.Debug.output = line => Console.Error.WriteLine(line);
            Scene.Build();

            BlockingCollection<string> lines = new BlockingCollection<string>();
            // At end of input the thread queues "quit", so a piped script ends the session when it
            // runs out.
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    lines.Add(line);
                lines.Add("quit");
            });
            // As a background thread it does not keep the process alive while blocked in ReadLine.
            reader.IsBackground = true;
            reader.Start();

            const float frame = 1f / 30;
            double waitUntil = 0;
            Stopwatch clock = Stopwatch.StartNew();
            long frames = 0;
            while (!Engine.quit)
            {
                // Game time moves 1/30 s times speed per frame. At speed 4 that is about 0.133 s
                // per frame, while wall pacing stays at 30 frames a second.
                Engine.Frame(frame * settings.speed);
                frames++;
                string next;
                // Several commands may run in one frame. A wait blocks further commands until game
                // time catches up: "wait 2" at Time.time 5 resumes at the first frame with
                // Time.time at least 7, which at speed 4 is about 15 frames.
                while (Time.time >= waitUntil && lines.TryTake(out next))
                {
                    // Splitting on every space here serves only quit and wait; other lines go
                    // whole to Run.
                    string[] words = next.Trim().Split(' ');
                    if (words[0] == "quit")
                        Engine.quit = true;
                    else if (words[0] == "wait" && words.Length > 1)
                        waitUntil = Time.time + double.Parse(words[1], CultureInfo.InvariantCulture);
                    else
                        Console.Out.Write(Commands.Run(next));
                    Console.Out.Flush();
                    if (Engine.quit)
                        break;
                }
                // Sleeps until wall time reaches frames/30 seconds. After 30 frames with 800 ms
                // elapsed it sleeps 200 ms. When behind, it does not sleep and does not skip
                // frames.
                int ahead = (int)(frames * frame * 1000 - clock.ElapsedMilliseconds);
                if (ahead > 0)
                    Thread.Sleep(ahead);
            }
            Engine.DestroyAll();
            return 0;
        }
    }
}
