/*
 * Collects settings from the environment and then the command line, where later values replace
 * earlier ones over field defaults. Apply creates the data folder and points the game's static
 * addresses and the device fields at the result. Program calls From, then Apply, before the scene
 * is built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BookGame;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The start's settings, from the command line (--name value) or the environment
    /// (BOOKGAME_NAME): the servers (default this machine), the device, the data folder, the clock.
    /// </summary>
    public class Settings
    {
        public string tcp = "127.0.0.1:9000";
        public string http = "http://127.0.0.1:9001/";
        public string data = Path.Combine(Path.GetTempPath(), "bookgame-player");
        public string imei = "860000000000001";
        public string mac = "02:00:00:00:00:01";
        public bool finger = true;
        public string cameras = "front";
        public int sdk = 28;
        public float speed = 1f;

        public static Settings From(string[] args)
        {
            Settings s = new Settings();
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string name in new[] { "tcp", "http", "data", "imei", "mac", "finger", "cameras", "sdk", "speed" })
            {
                // BOOKGAME_ plus the upper-cased name, for example BOOKGAME_SPEED=2. Only the
                // listed names are read from the environment.
                string env = Environment.GetEnvironmentVariable("BOOKGAME_" + name.ToUpperInvariant());
                if (env != null)
                    values[name] = env;
            }
            // Arguments are read two at a time and override environment values. In "--speed 4
            // --tcp h:9000", speed is "4" and tcp is "h:9000". A pair whose first token lacks "--"
            // is skipped, and an odd trailing token is ignored.
            for (int i = 0; i + 1 < args.Length; i += 2)
                if (args[i].StartsWith("--"))
                    values[args[i].Substring(2)] = args[i + 1];
            foreach (KeyValuePair<string, string> v in values)
            {
                switch (v.Key)
                {
                    case "tcp": s.tcp = v.Value; break;
                    case "http": s.http = v.Value.EndsWith("/") ? v.Value : v.Value + "/"; break;
                    case "data": s.data = v.Value; break;
                    case "imei": s.imei = v.Value; break;
                    case "mac": s.mac = v.Value; break;
                    // Only "1" or "true" turn the reader on; any other value turns it off.
                    case "finger": s.finger = v.Value == "1" || v.Value == "true"; break;
                    case "cameras": s.cameras = v.Value; break;
                    case "sdk": s.sdk = int.Parse(v.Value); break;
                    // Invariant culture is used, so "1.5" parses the same everywhere. A bad sdk or
                    // speed value throws a parse exception out of From.
                    case "speed": s.speed = float.Parse(v.Value, System.Globalization.CultureInfo.InvariantCulture); break;
                    // Only command-line names can reach this case, because the environment loop
                    // reads known names only.
                    default: throw new ArgumentException("unknown setting --" + v.Key);
                }
            }
            return s;
        }

        /// <summary>Points the game's server addresses and the device at these settings.</summary>
        public void Apply()
        {
            Directory.CreateDirectory(data);
            Application.dataPath = data;
            Global.tcpServer = tcp;
            Global.fileUrl = http;
            Global.bookUrl = http;
            Global.xluaUrl = http;
            Global.assetDomain = http + "AssetBundles/";
            Global.faceUrl = http + "face";
            MyXluaVm.fileUrl = http + "AssetBundles/";
            UnityEngine.Device.imei = imei;
            UnityEngine.Device.mac = mac;
            UnityEngine.Device.hasFinger = finger;
            UnityEngine.Device.sdkLevel = sdk;
            UnityEngine.Device.cameras.Clear();
            // The list is replaced by the comma-separated names, with empty entries skipped. Only
            // "front" is front-facing, so "front,back" gives two cameras and an empty value gives
            // none.
            foreach (string cam in cameras.Split(',', StringSplitOptions.RemoveEmptyEntries))
                UnityEngine.Device.cameras.Add(new WebCamDevice { name = cam, isFrontFacing = cam == "front" });
        }
    }
}
