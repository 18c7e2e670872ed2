/*
 * Turns console lines into actions on the running scene and into text descriptions of it. Run
 * splits a line into a command word and an argument. It then sends the argument to Screen, to a
 * Find-based click or type, or to the camera and fingerprint hooks, and turns any
 * ArgumentException into the printed reply. Screen and Find both read the same view of the scene
 * from Shown, so a path printed by screen can be passed straight back to click or type. The outer
 * loop handles wait and quit before lines reach Run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The commands typed at the start's console: what is on the screen, and what a pupil does to
    /// it (click, type, a key) or to the device (the camera, the fingerprint reader).
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// Pre-order, depth-first: the transform itself, then each child's whole subtree in child
        /// order. Parents therefore come before their children, both in Screen's listing and in the
        /// numbering used by PATH#N.
        /// </summary>
        static IEnumerable<Transform> Walk(Transform t)
        {
            yield return t;
            foreach (Transform c in t)
                foreach (Transform d in Walk(c))
                    yield return d;
        }

        static IEnumerable<Transform> Shown()
        {
            // Filtering happens after the walk, and activeInHierarchy accounts for ancestors, so
            // every descendant of a hidden object is dropped too. Order is root order, then
            // pre-order within each root.
            return Engine.Roots.SelectMany(r => Walk(r.transform)).Where(t => t.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// Any disabled collider rules the object out, whatever else it has. Otherwise it counts if
        /// it has a listener with an onClick delegate, a button with at least one onClick entry, a
        /// toggle, or a game-assembly component whose type has an instance OnClick method of any
        /// visibility.
        /// </summary>
        static bool Clickable(GameObject go)
        {
            if (go.GetComponents<Collider>().Any(c => !c.enabled))
                return false;
            UIEventListener l = go.GetComponents<UIEventListener>().FirstOrDefault();
            UIButton b = go.GetComponents<UIButton>().FirstOrDefault();
            return (l != null && l.onClick != null) || (b != null && b.onClick.Count > 0) || go.GetComponents<UIToggle>().Any()
                || go.GetComponents<MonoBehaviour>().Any(m => m.GetType().Assembly == typeof(BookGame.Global).Assembly
                    && m.GetType().GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) != null);
        }

        /// <summary>Each shown object with a label, input, sprite, texture, toggle, slider, character, sound or click handler.</summary>
        public static string Screen()
        {
            // Prints one line per shown object that has at least one part, as "path: part part …".
            // For example, an object with the label "Hi" then a newline then "there", plus a
            // button handler, prints `…/btn: label "Hi\nthere" [click]`. The newline is escaped,
            // so each object stays on one line.
            StringBuilder sb = new StringBuilder();
            foreach (Transform t in Shown())
            {
                GameObject go = t.gameObject;
                List<string> parts = new List<string>();
                foreach (UILabel l in go.GetComponents<UILabel>())
                    if (!string.IsNullOrEmpty(l.text))
                        parts.Add("label \"" + l.text.Replace("\n", "\\n") + "\"");
                foreach (UIInput i in go.GetComponents<UIInput>())
                    parts.Add("input \"" + i.value + "\"");
                foreach (UISprite s in go.GetComponents<UISprite>())
                    if (!string.IsNullOrEmpty(s.spriteName))
                        parts.Add("sprite \"" + s.spriteName + "\"");
                foreach (UITexture x in go.GetComponents<UITexture>())
                    if (x.mainTexture != null)
                        parts.Add("texture " + x.mainTexture.width + "x" + x.mainTexture.height);
                foreach (UIToggle x in go.GetComponents<UIToggle>())
                    parts.Add("toggle " + (x.value ? "on" : "off"));
                foreach (UISlider x in go.GetComponents<UISlider>())
                    parts.Add("slider " + x.value.ToString("0.00"));
                // Only sources that are playing are reported, with their clip name, their volume
                // to two decimals and a "muted" flag.
                foreach (AudioSource a in go.GetComponents<AudioSource>())
                    if (a.isPlaying)
                        parts.Add("sound \"" + a.clip.name + "\" volume " + a.volume.ToString("0.00") + (a.mute ? " muted" : ""));
                foreach (Animator a in go.GetComponents<Animator>())
                    parts.Add("character " + a.current);
                if (Clickable(go))
                    parts.Add("[click]");
                // Objects with none of the listed parts are left out entirely, so plain containers
                // never appear.
                if (parts.Count > 0)
                    sb.AppendLine(t.Path() + ": " + string.Join(" ", parts));
            }
            // GUI.lastLabel is printed after the object list, marked "(on screen)".
            if (!string.IsNullOrEmpty(GUI.lastLabel))
                sb.AppendLine("(on screen) " + GUI.lastLabel);
            // The trailing "--" line marks where a listing of variable length ends.
            sb.AppendLine("--");
            return sb.ToString();
        }

        /// <summary>
        /// A shown object by its path, or by the end of its path when only one fits; PATH#N takes
        /// the Nth of those that fit (objects cloned from one prefab share a name).
        /// </summary>
        static GameObject Find(string path)
        {
            // A '#' suffix only counts when something comes before it and the rest parses as an
            // int. Otherwise the whole string, '#' included, is taken as a path.
            int hash = path.LastIndexOf('#');
            int nth;
            if (hash > 0 && int.TryParse(path.Substring(hash + 1), out nth))
            {
                string end = path.Substring(0, hash);
                // With #N, exact and suffix matches are pooled in walk order and need not be
                // unique. For example, if "A/btnOk" and "B/btnOk" are shown, "btnOk#2" gives B's
                // object and "btnOk#3" throws "2 shown objects fit btnOk".
                List<Transform> fits = Shown().Where(t => t.Path() == end || t.Path().EndsWith("/" + end)).ToList();
                if (nth < 1 || nth > fits.Count)
                    throw new ArgumentException(fits.Count + " shown objects fit " + end);
                return fits[nth - 1].gameObject;
            }
            List<Transform> shown = Shown().ToList();
            // An exact full path wins even when other objects end with the same text.
            Transform exact = shown.FirstOrDefault(t => t.Path() == path);
            if (exact != null)
                return exact.gameObject;
            // The "/" required before the fragment means whole names must match, so "Ok" does not
            // fit "btnOk". The suffix must fit exactly one object; zero or several raise an
            // ArgumentException whose message Run prints.
            List<Transform> ends = shown.Where(t => t.Path().EndsWith("/" + path)).ToList();
            if (ends.Count == 1)
                return ends[0].gameObject;
            throw new ArgumentException(ends.Count == 0 ? "nothing shown at " + path : path + " fits " + string.Join(", ", ends.Select(t => t.Path())));
        }

        /// <summary>Runs one command; returns what it prints. wait is handled by the loop.</summary>
        public static string Run(string line)
        {
            // Splits into at most two pieces, so the argument keeps its inner spaces. "type UI
            // Root/X/input bob" gives the command "type" and the argument "UI Root/X/input bob". A
            // blank line gives an empty command word and an empty reply.
            string[] words = line.Trim().Split(' ', 2);
            string arg = words.Length > 1 ? words[1] : string.Empty;
            // Only ArgumentException is turned into a reply, for example from Find or from an
            // unknown key name in Enum.Parse. Other exceptions propagate to the caller.
            try
            {
                switch (words[0])
                {
                    case "":
                        return string.Empty;
                    case "screen":
                        return Screen();
                    case "click":
                        {
                            GameObject go = Find(arg);
                            // Same disabled-collider rule as Clickable, but here it refuses with a
                            // message instead of sending OnClick.
                            if (go.GetComponents<Collider>().Any(c => !c.enabled))
                                return go.transform.Path() + " can't be clicked now (its collider is off)\n";
                            Input.Touch();
                            go.SendMessage("OnClick");
                            return "clicked " + go.transform.Path() + "\n";
                        }
                    case "type":
                        {
                            // Paths may contain spaces, such as "UI Root", so the text is only the
                            // last word. "UI Root/LoginPanel/inputPwd 1234" splits into that path
                            // and "1234".
                            int space = arg.LastIndexOf(' ');
                            string path = space < 0 ? arg : arg.Substring(0, space);
                            string text = space < 0 ? string.Empty : arg.Substring(space + 1);
                            GameObject go;
                            try
                            {
                                // The whole argument is first tried as a path. If it names a shown
                                // object, the text becomes empty and the input is cleared, so
                                // "type PATH" with no text works even when PATH contains spaces.
                                // The last word is split off as text only when that lookup fails.
                                go = Find(arg);
                                text = string.Empty;
                            }
                            catch (ArgumentException)
                            {
                                go = Find(path);
                            }
                            Input.Touch();
                            // A slider takes precedence over an input on the same object. The text
                            // is parsed with the invariant culture, so "0.5" works in any locale,
                            // and the slider's onChange delegates are then executed explicitly.
                            UISlider slider = go.GetComponents<UISlider>().FirstOrDefault();
                            if (slider != null)
                            {
                                slider.value = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
                                EventDelegate.Execute(slider.onChange);
                                return "set " + go.transform.Path() + "\n";
                            }
                            UIInput input = go.GetComponents<UIInput>().FirstOrDefault();
                            if (input == null)
                                return "no input at " + go.transform.Path() + "\n";
                            input.value = text;
                            return "typed into " + go.transform.Path() + "\n";
                        }
                    case "key":
                        // The name must match a KeyCode member; an unknown name ends up as the
                        // printed reply via the ArgumentException handler.
                        Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), arg));
                        return "pressed " + arg + "\n";
                    case "scan":
                        // The reply depends only on the boolean See returns for the scanned text.
                        return QRCodeDecodeController.See(arg) ? "the camera read " + arg + "\n" : "no camera is scanning\n";
                    case "finger":
                        return UnityEngine.Device.Finger(arg) ? "the reader read " + arg + "\n" : "the fingerprint reader is not waiting\n";
                    default:
                        return "unknown command: " + words[0] + " (screen, click PATH, type PATH TEXT, key NAME, scan TEXT, finger TEXT, wait SECONDS, quit)\n";
                }
            }
            catch (ArgumentException e)
            {
                return e.Message + "\n";
            }
        }
    }
}
