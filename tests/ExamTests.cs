/*
 * Drives the exam list opened by btnExamine on the device ending 99: the download of the exams'
 * books, the countdown of an exam not yet open, and the result screen for different scores. Sit
 * starts the first exam, answers its five questions and returns the result window. One test calls
 * it three times in a row, going back to the list between sittings.
 */
using System;
using System.Linq;
using Xunit;

namespace BookGame.Tests
{
    /// <summary>The class's reading exams from the main screen's exam button.</summary>
    public class ExamTests
    {
        static Game AtExams()
        {
            return Game.AtMainScreen(mac: "02:00:00:00:00:99");
        }

        /// <summary>
        /// i &lt; right makes the first `right` answers right and the rest wrong; for example,
        /// right = 4 gives four of five. Answers are judged against book 1's question file.
        /// </summary>
        static string Sit(Game game, int right)
        {
            game.Do("click btnStart#1");
            string file = game.FilePath("book/1/question.xml");
            for (int i = 0; i < 5; i++)
            {
                string screen = game.Until("labelQuestionRemain: label \"" + (i + 1) + "/5题\"");
                screen = game.Until("AnswerPanel/Window/labelQuestion: label \"");
                game.Do(Quiz.Answer(screen, file, i < right));
            }
            return game.Until("windowResult/labelBook");
        }

        [Fact]
        public void TheListDownloadsTheExamsBooksAndCountsDownTheOneNotOpen()
        {
            using (Game game = AtExams())
            {
                game.Do("click btnExamine");
                game.Until("正在下载书目。。。");
                game.Until("labelBook: label \"《会说话的风筝》\"");
                string list = game.Until("labelCountdown: label \"01:");
                Assert.Contains("labelBook: label \"《森林读书会》\"", list);
                // The first two fields must read 01:29 or 01:30, which allows for the time spent
                // loading the list.
                Assert.Matches("labelCountdown: label \"01:(29|30):[0-9]{2}\"", list);
                // The second exam is not open, so its start button refuses the click.
                Assert.Contains("can't be clicked now", game.Do("click btnStart#2"));
            }
        }

        [Fact]
        public void ScoresFallInTheirBandsAndBackRestoresTheSound()
        {
            using (Game game = AtExams())
            {
                game.Do("click btnExamine");
                game.Until("labelBook: label \"《会说话的风筝》\"");
                // Five right gives the "100" head sprite and no spriteScore1 digit. Four right
                // gives the 80–89 star and an r8 digit. Two right gives the below-60 head with no
                // star.
                string full = Sit(game, 5);
                Assert.DoesNotContain("spriteScore1", full);
                Assert.Contains("windowResult/spriteHead: sprite \"100\"", full);
                game.Do("click btnResultBack", "click btnExamine");
                game.Until("btnStart");
                string good = Sit(game, 4);
                Assert.Contains("spriteStar: sprite \"80-89-星星\"", good);
                Assert.Contains("spriteScore1: sprite \"r8\"", good);
                game.Do("click btnResultBack", "click btnExamine");
                game.Until("btnStart");
                string low = Sit(game, 2);
                Assert.Contains("spriteHead: sprite \"60分以下\"", low);
                Assert.DoesNotContain("spriteStar", low);
                // While the result shows, the answer panel's sound is muted. The negative
                // lookahead then checks that going back leaves the main panel's sound unmuted.
                Assert.Contains("Sound(Clone): sound \"AnswerPanel\" volume 1.00 muted", low);
                Assert.Matches("Sound\\(Clone\\): sound \"MainPanel\" volume 1.00(?! muted)", game.Expect("MainPanel/Window/btnBag", "click btnResultBack"));
            }
        }

        [Fact]
        public void AnOpenExamIsAnnouncedAfterLogin()
        {
            using (Game game = AtExams())
            {
                // No click is needed: after login the announce panel shows an exam already open
                // and one coming.
                string shown = game.Until("AnnouncePanel/Window/labelAnnounce");
                Assert.Contains("的考试已经开考，", shown);
                Assert.Contains("的考试请做好准备", shown);
            }
        }
    }
}
