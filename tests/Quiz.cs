/*
 * Reads a text dump of the screen, in which each line shows a widget path and its label. It finds
 * the shown question in the books' question XML and turns the stored answer into click commands.
 * Labels parses the dump into a path-to-text map, which Path and Label search by path suffix.
 * Answer then picks one of three forms by which widgets are present: crossword cells, line
 * matching, or choices. Duel polls a Pupil, calls Answer once for each new round number and sends
 * the clicks back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace BookGame.Tests
{
    /// <summary>A pupil answering the question on the screen, rightly or not, from the books' own answers.</summary>
    public static class Quiz
    {
        static Dictionary<string, string> Labels(string screen)
        {
            Dictionary<string, string> labels = new Dictionary<string, string>();
            // Multiline makes ^ match at each line start. The lazy group stops at the first ':
            // label "' and the greedy text runs to the line's last quote. A path that appears
            // twice keeps the text of its later line.
            foreach (Match m in Regex.Matches(screen, "^(\\S.*?): label \"(.*)\"", RegexOptions.Multiline))
                labels[m.Groups[1].Value] = m.Groups[2].Value;
            return labels;
        }

        /// <summary>The shown object whose path ends so (any case), or null.</summary>
        static string Path(Dictionary<string, string> labels, string end)
        {
            // A suffix match, so "crossword/Answer" finds the full path. With several matches, the
            // first key the dictionary yields wins.
            return labels.Keys.FirstOrDefault(k => k.EndsWith(end, StringComparison.OrdinalIgnoreCase));
        }

        static string Label(Dictionary<string, string> labels, string end)
        {
            string path = Path(labels, end);
            // Null when no shown path ends so.
            return path == null ? null : labels[path];
        }

        /// <summary>
        /// Answers the question shown (its text under question, the widgets beside it); returns
        /// the clicks made. files are the question files of the books it may come from.
        /// </summary>
        public static string[] Answer(string screen, string[] files, bool right, string question = "AnswerPanel/Window/labelQuestion")
        {
            Dictionary<string, string> labels = Labels(screen);
            string text = Label(labels, question);
            // Every table row in every file whose question text equals the shown one. Several rows
            // may share that text, so the branches below narrow them further.
            List<XElement> rows = files.SelectMany(f => XDocument.Load(f).Root.Elements("table")).Where(t => (string)t.Element("question") == text).ToList();
            string word = Path(labels, "crossword/Answer");
            if (word != null)
            {
                // The crossword spells the first matching row's answer1.
                string answer = (string)rows[0].Element("answer1");
                if (!right)
                    answer = new string(answer.Reverse().ToArray()) == answer ? "错" + answer.Substring(1) : new string(answer.Reverse().ToArray());
                List<string> cells = labels.Keys.Where(k => Regex.IsMatch(k, "crossword/Words/Word[0-9]+$", RegexOptions.IgnoreCase)).ToList();
                List<string> clicks = new List<string>();
                foreach (char c in answer)
                {
                    // Each character takes a still-unused cell that shows it, so a character
                    // appearing twice uses two cells. When no remaining cell shows it, the first
                    // remaining cell is clicked instead. Removing the cell keeps it to one click
                    // per cell.
                    string cell = cells.FirstOrDefault(k => labels[k] == c.ToString()) ?? cells.First();
                    cells.Remove(cell);
                    clicks.Add("click " + cell);
                }
                return clicks.ToArray();
            }
            if (Path(labels, "linematch/L0") != null)
            {
                // The pattern admits a single digit, so only L0 to L9 are counted.
                int count = labels.Keys.Count(k => Regex.IsMatch(k, "linematch/L[0-9]$", RegexOptions.IgnoreCase));
                List<string> rights = Enumerable.Range(0, count).Select(k => Label(labels, "linematch/R" + k)).ToList();
                // Several questions share the text; the one whose pairs are all on the screen.
                List<string> pairs = rows.Select(r => new[] { "answer1", "answer2", "answer3", "answer4" }.Select(a => (string)r.Element(a)).Where(a => !string.IsNullOrEmpty(a)).ToList())
                    .First(ps => ps.All(p => rights.Contains(p.Split(">>")[1])));
                List<int> to = Enumerable.Range(0, count).Select(i =>
                {
                    // Takes the right side of the pair whose left side is left widget i's text.
                    // The lambda then returns the index of the right widget showing that text.
                    string target = pairs.First(p => p.StartsWith(Label(labels, "linematch/L" + i) + ">>")).Split(">>")[1];
                    return Enumerable.Range(0, count).First(k => Label(labels, "linematch/R" + k) == target);
                }).ToList();
                if (!right)
                    to = to.Skip(1).Take(1).Concat(to.Take(1)).Concat(to.Skip(2)).ToList();
                // Clicks alternate: each left widget, then the right widget it is joined to.
                return Enumerable.Range(0, count).SelectMany(i => new[] { "click " + Path(labels, "linematch/L" + i), "click " + Path(labels, "linematch/R" + to[i]) }).ToArray();
            }
            List<string> shown = Enumerable.Range(1, 4).Select(i => Label(labels, "choice/Answer" + i + "/Label")).ToList();
            // Among the rows sharing the question text, this takes the one whose first answer is
            // the text on the first choice.
            XElement row = rows.First(r => (string)r.Element("answer1") == shown[0]);
            int rightAnswer = (int)row.Element("rightanswer");
            // A wrong pick is the next choice, wrapping around. With four choices shown, right
            // answer 2 gives 3 and right answer 4 gives 1.
            int pick = right ? rightAnswer : (rightAnswer % shown.Count(s => s != null)) + 1;
            // The click goes to the choice widget itself, the parent of its label.
            return new[] { "click " + Path(labels, "choice/Answer" + pick + "/Label").Replace("/Label", string.Empty) };
        }

        public static string[] Answer(string screen, string file, bool right)
        {
            return Answer(screen, new[] { file }, right);
        }

        /// <summary>
        /// Plays a duel until the screen shows the end text: each round's question is answered
        /// once (rightly as told), when its text and widgets are on the screen. Returns every
        /// screen seen.
        /// </summary>
        public static string Duel(Pupil pupil, string[] files, Func<int, bool> right, string end, string panel = "Pvp11Panel")
        {
            System.Text.StringBuilder seen = new System.Text.StringBuilder();
            int answered = 0;
            // At most 400 polls, each waiting half a second of game time.
            for (int tries = 0; tries < 400; tries++)
            {
                string screen = pupil.Do("wait 0.5");
                seen.Append(screen);
                if (screen.Contains(end))
                    return seen.ToString();
                // The round number is the digits before the slash in the round label, e.g. 3 from
                // "3/5".
                Match round = Regex.Match(screen, panel + "/Window/Round: label \"([0-9]+)/");
                // Skips screens with no round label, rounds already answered, and screens where
                // the question text is not drawn yet.
                if (!round.Success || int.Parse(round.Groups[1].Value) <= answered || !screen.Contains(panel + "/Window/Question/Question: label"))
                    continue;
                string[] clicks;
                try
                {
                    clicks = Answer(screen, files, right(int.Parse(round.Groups[1].Value)), panel + "/Window/Question/Question");
                }
                catch (InvalidOperationException)
                {
                    // First in Answer throws InvalidOperationException when no row or widget
                    // matches yet. The round then stays unanswered and is tried again on a later
                    // screen.
                    continue;
                }
                // Set only once the clicks are built, so a round that threw is retried.
                answered = int.Parse(round.Groups[1].Value);
                seen.Append(pupil.Do(clicks));
            }
            throw new Xunit.Sdk.XunitException("the duel never showed " + end + ":\n" + seen);
        }
    }
}
