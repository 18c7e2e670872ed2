/*
 * Drives the player through the reading shelf, a book's chapter list and the ten-question chapter
 * quiz, and checks its printed screen against the server's data. AtChapters and Play are the
 * shared steps: AtChapters logs in on the device ending 99 and opens the chapter panel through
 * bookCells0#2 and btnRead, and Play answers each question through Quiz.Answer with book 1's
 * question file from the server's copy of the data. Several tests edit that data (records, frozen
 * times, the question file) before the player asks for it, so those edits must come before the
 * screen steps that read them.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace BookGame.Tests
{
    /// <summary>The book shelf, a book's chapters, the chapter quiz and its result.</summary>
    public class BookTests
    {
        /// <summary>
        /// AtMainScreen runs prepare before the player starts, so prepare can rewrite server files
        /// that the player downloads later. The shelf is awaited by its first-row name so that the
        /// book cells exist before they are clicked.
        /// </summary>
        static Game AtChapters(System.Action<Game> prepare = null)
        {
            Game game = Game.AtMainScreen(mac: "02:00:00:00:00:99", prepare: prepare);
            game.Do("click btnReadExam");
            game.Until("bookCells0/Name: label \"森林读书会\"");
            game.Do("wait 2", "click bookCells0#2", "wait 1", "click btnRead");
            game.Until("ChapterPanel/Window/labelBookName");
            return game;
        }

        /// <summary>Plays the chapter's ten questions; right says which ones to get right.</summary>
        static string Play(Game game, System.Func<int, bool> right)
        {
            // This is the server's copy of the file. Quiz.Answer gets it along with the screen and
            // the wanted outcome, and returns the commands to send.
            string file = game.FilePath("book/1/question.xml");
            for (int i = 0; i < 10; i++)
            {
                // Waiting for the counter i+1 (for example "1/10题" when i is 0) ties each answer
                // to a new question rather than the one just answered. The second wait makes sure
                // the screen handed to Quiz.Answer holds the question label.
                string screen = game.Until("labelQuestionRemain: label \"" + (i + 1) + "/10题\"");
                screen = game.Until("AnswerPanel/Window/labelQuestion: label \"");
                game.Do(Quiz.Answer(screen, file, right(i)));
            }
            // After the tenth answer, the caller gets the screen once the result panel shows.
            return game.Until("ResultPanel/Window");
        }

        [Fact]
        public void TheShelfListsTheServersBooksAndShowsABooksDescription()
        {
            using (Game game = new Game())
            {
                game.Start("02:00:00:00:00:99", 4);
                game.Login("stu10001", "abc123");
                game.Until("labelName");
                game.Do("click btnReadExam");
                string shelf = game.Until("bookCells0/Name: label \"会说话的风筝\"");
                Assert.Contains("bookCells0/Cover: texture 186x250", shelf);
                Assert.Contains("labelTag: label \"校长推荐\"", shelf);
                Assert.Contains("labelTag: label \"老师推荐\"", shelf);
                // Opening the shelf has already saved book 2's question file under the player's
                // own data folder, apart from the server's copy.
                Assert.True(File.Exists(Path.Combine(game.playerData, "persistent", "book", "2", "question.xml")));
                string desc = game.Do("wait 2", "click bookCells0#1", "wait 1");
                Assert.Contains("labelDescName: label \"会说话的风筝\"", desc);
                Assert.Contains("labelDescAuthor: label \"周青\"", desc);
            }
        }

        [Fact]
        public void ChaptersShowStarsAndLocksAndAFrozenChapterSaysWhenToReturn()
        {
            using (Game game = AtChapters())
            {
                // With no commands, Do only prints the screen, so this is the chapter list as
                // AtChapters left it.
                string chapters = game.Do();
                Assert.Contains("Left/Chapter0/Name: label \"第一章\"", chapters);
                Assert.Contains("Left/Chapter1/Lock: sprite \"锁\"", chapters);
                Assert.DoesNotContain("Left/Chapter0/Lock", chapters);
                // Freezing the server record two minutes ahead and then reopening the chapter list
                // makes the player fetch it again. With under two minutes left, the cooldown label
                // must begin 01:5.
                game.server.Record(1001, 1, 1).frozenUntil = System.DateTime.Now.AddMinutes(2);
                game.Do("click ChapterPanel/Window/btnBack", "wait 1", "click bookCells0#2", "wait 1", "click btnRead", "wait 1");
                Assert.Contains("CD: label \"01:5", game.Do());
                // Clicking the frozen chapter shows a message with the time left instead of
                // starting the quiz.
                game.Expect("请在1分5", "click Chapter0#1");
            }
            // A chapter with fewer questions than a quiz takes goes back to the chapter list.
            using (Game game = AtChapters(g => File.WriteAllText(g.FilePath("book/1/question.xml"),
                System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(g.FilePath("book/1/question.xml")), "<table><bookid>1</bookid><bookguanid>1</bookguanid><id>10(0[5-9]|10)</id>.*\n", ""))))
            {
                // The prepare step deleted every question row whose id matches 10(0[5-9]|10), that
                // is 1005 to 1010, from book 1 chapter 1. The chapter now has too few questions
                // for a quiz, and eight seconds after the click the chapter panel is back.
                game.Do("click Chapter0#1", "wait 8");
                Assert.Contains("ChapterPanel/Window/labelBookName", game.Do());
            }
        }

        /// <summary>
        /// Turns the first chapter's "mm:ss" cooldown into seconds; for example, "01:55" gives
        /// 1*60+55 = 115. A screen without that label leaves the groups empty, and int.Parse then
        /// throws.
        /// </summary>
        static int Cooldown(string screen)
        {
            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(screen, "Left/Chapter0/CD: label \"([0-9]+):([0-9]+)\"");
            return int.Parse(m.Groups[1].Value) * 60 + int.Parse(m.Groups[2].Value);
        }

        [Fact]
        public void TheQuizJudgesEachKindAgainstTheBooksAnswer()
        {
            using (Game game = AtChapters())
            {
                game.Do("click Chapter0#1");
                string file = game.FilePath("book/1/question.xml");
                int seen = 0;
                for (int i = 0; i < 10; i++)
                {
                    game.Until("labelQuestionRemain: label \"" + (i + 1) + "/10题\"");
                    string screen = game.Until("AnswerPanel/Window/labelQuestion: label \"");
                    // Even questions are answered right and odd ones wrong, so each outcome is
                    // seen and checked against the character's reaction.
                    bool right = i % 2 == 0;
                    // The 0.2 s wait lets the right or wrong reaction appear in the returned
                    // screen.
                    string after = game.Do(Quiz.Answer(screen, file, right).Concat(new[] { "wait 0.2" }).ToArray());
                    Assert.Contains(right ? "character right" : "character wrong", after);
                    // Each question sets one bit by its kind: 1 for a crossword, 2 for line
                    // matching, 4 for any other. The total of 7 then proves that all three kinds
                    // came up within the ten questions.
                    seen |= screen.Contains("crossword/Answer") ? 1 : screen.Contains("linematch/L0") ? 2 : 4;
                }
                Assert.Equal(7, seen);
            }
        }

        [Fact]
        public void ResultsShowTheServersStarsGoldStateAndRank()
        {
            using (Game game = AtChapters())
            {
                game.Do("click Chapter0#1");
                // All ten right gives 3 stars and 30 gold, and the rank list shows the account's
                // name.
                string result = Play(game, i => true);
                Assert.Contains("ResultPanel/Window/labelEvaluate: label \"3 星\"", game.Until("labelEvaluate"));
                game.Expect("labelGold: label \"30\"", "wait 3");
                Assert.Contains("张小明", game.Do());
                game.Do("click ResultPanel/Window/btnReplay");
                // i < 7 answers questions 0 to 6 right, 7 of 10. That score freezes the chapter,
                // and Continue goes back to a list where chapter 0 shows a cooldown.
                Play(game, i => i < 7);
                Assert.Contains("本关被冻结", game.Until("labelLoseSmall"));
                game.Expect("Chapter0/CD", "click ResultPanel/Window/btnContinue");
            }
        }
    
        [Fact]
        public void ChaptersPageByTenAndABookClosedToTheSchoolSaysSo()
        {
            using (Game game = new Game())
            {
                // The player is started and quit once at the login screen, then started again on
                // the same device before logging in.
                game.Start("02:00:00:00:00:03");
                game.Until("btnLogin");
                game.Quit();
                game.Start("02:00:00:00:00:03");
                game.Login("stu10004", "abc123");
                game.Until("labelName");
                game.Do("click btnReadExam");
                game.Until("bookCells0/Name: label \"会说话的风筝\"");
                // For stu10004's school this book is closed, so btnRead shows the closing message
                // instead of the chapters.
                game.Expect("本书暂不开放评测，如有需求请联系工作人员", "wait 2", "click bookCells0#1", "wait 1", "click btnRead");
            }
            using (Game game = new Game())
            {
                game.Start("02:00:00:00:00:99");
                game.Login("stu10001", "abc123");
                game.Until("labelName");
                // A record added to the first user plus a frozen record for book 2 give book 2's
                // list its star total (3/36) and a cooldown on the first chapter.
                game.server.data.users[0].records.Add(new uint[] { 2, 1, 3 });
                game.server.Record(1001, 2, 1).frozenUntil = System.DateTime.Now.AddMinutes(2);
                game.Do("click btnReadExam");
                game.Until("bookCells0/Name: label \"会说话的风筝\"");
                game.Do("wait 2", "click bookCells0#1", "wait 1", "click btnRead");
                // The first page ends with the tenth chapter on its right side and has no
                // previous-page button; the next page starts at the eleventh.
                string first = game.Until("Right/Chapter4/Name: label \"第十章\"");
                Assert.DoesNotContain("btnLastPage", first);
                game.Expect("Left/Chapter0/Name: label \"第十一章\"", "click btnNextPage");
                Assert.Contains("labelChapterStar: label \"3/36\"", game.Do());
                // However often the pages turn, a cooldown goes down a second a second.
                int before = Cooldown(game.Do("click btnLastPage"));
                // A page turn back and forth plus 10 seconds of waiting must take 9 to 12 off the
                // count. For example, 115 before must read 103 to 106 after, which a count
                // restarted by a page turn would miss.
                Assert.InRange(before - Cooldown(game.Do("click btnNextPage", "click btnLastPage", "wait 10")), 9, 12);
            }
        }
    }
}
