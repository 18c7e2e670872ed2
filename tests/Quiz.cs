using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace BookGame.Tests
{
    /// <summary>A pupil answering the question on the screen, rightly or not, from the book's own answers.</summary>
    public static class Quiz
    {
        static Dictionary<string, string> Labels(string screen)
        {
            Dictionary<string, string> labels = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(screen, "^(\\S.*?): label \"(.*)\"", RegexOptions.Multiline))
                labels[m.Groups[1].Value] = m.Groups[2].Value;
            return labels;
        }

        static string Label(Dictionary<string, string> labels, string end)
        {
            return labels.FirstOrDefault(l => l.Key.EndsWith(end)).Value;
        }

        /// <summary>Answers the question shown in the panel; returns the clicks made.</summary>
        public static string[] Answer(string screen, string questionFile, bool right, string panel = "AnswerPanel")
        {
            Dictionary<string, string> labels = Labels(screen);
            string question = Label(labels, panel + "/Window/labelQuestion");
            List<XElement> rows = XDocument.Load(questionFile).Root.Elements("table").Where(t => (string)t.Element("question") == question).ToList();
            string word = Label(labels, "crossword/Answer");
            if (word != null)
            {
                string answer = (string)rows[0].Element("answer1");
                if (!right)
                    answer = new string(answer.Reverse().ToArray()) == answer ? "错" + answer.Substring(1) : new string(answer.Reverse().ToArray());
                List<string> clicks = new List<string>();
                HashSet<string> used = new HashSet<string>();
                foreach (char c in answer)
                {
                    string cell = labels.Where(l => l.Key.Contains("crossword/Words/Word") && l.Value == c.ToString() && !used.Contains(l.Key)).Select(l => l.Key).FirstOrDefault()
                        ?? labels.Where(l => l.Key.Contains("crossword/Words/Word") && !used.Contains(l.Key)).Select(l => l.Key).First();
                    used.Add(cell);
                    clicks.Add("click " + cell);
                }
                return clicks.ToArray();
            }
            if (Label(labels, "linematch/L0") != null)
            {
                List<string> pairs = rows.SelectMany(r => new[] { "answer1", "answer2", "answer3", "answer4" }.Select(a => (string)r.Element(a))).Where(a => !string.IsNullOrEmpty(a)).ToList();
                int count = labels.Keys.Count(k => Regex.IsMatch(k, "linematch/L[0-9]$"));
                List<int> to = Enumerable.Range(0, count).Select(i =>
                {
                    string target = pairs.First(p => p.StartsWith(Label(labels, "linematch/L" + i) + ">>")).Split(">>")[1];
                    return Enumerable.Range(0, count).First(k => Label(labels, "linematch/R" + k) == target);
                }).ToList();
                if (!right)
                    to = to.Skip(1).Take(1).Concat(to.Take(1)).Concat(to.Skip(2)).ToList();
                return Enumerable.Range(0, count).SelectMany(i => new[] { "click linematch/L" + i, "click linematch/R" + to[i] }).ToArray();
            }
            List<string> shown = Enumerable.Range(1, 4).Select(i => Label(labels, "choice/Answer" + i + "/Label")).ToList();
            XElement row = rows.First(r => (string)r.Element("answer1") == shown[0]);
            int rightAnswer = (int)row.Element("rightanswer");
            int pick = right ? rightAnswer : (rightAnswer % shown.Count(s => s != null)) + 1;
            return new[] { "click " + panel + "/Window/choice/Answer" + pick };
        }
    }
}
