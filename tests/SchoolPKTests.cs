/*
 * Runs whole School PK flows on a game started at the main screen. Each Do sends commands (clicks,
 * waits, typed text) and returns a dump of the screen, and Until returns the dump once it holds
 * the given text. Hall logs in and opens the hall, and ToHall does the same for a second Pupil
 * created by Another. Tests change the server's data or call Advance to move a match on, then read
 * each pupil's screen after that change.
 */
using System;
using System.Linq;
using Xunit;

namespace BookGame.Tests
{
    /// <summary>School PK: the hall, sign-up, the match's selection and elimination, ranks, the teacher's match.</summary>
    public class SchoolPKTests
    {
        static Pupil ToHall(Pupil pupil, string account)
        {
            pupil.Login(account, "abc123");
            // Waits for the main screen's name label before clicking into the hall.
            pupil.Until("labelName");
            pupil.Do("click btnSchoolPK");
            // A hall cell's time label marks the list as loaded.
            pupil.Until("prefabHallCell(Clone)/Time");
            return pupil;
        }

        static Game Hall(string account = "stu10001")
        {
            Game game = Game.AtMainScreen(account, "02:00:00:00:00:99");
            game.Do("click btnSchoolPK");
            game.Until("prefabHallCell(Clone)/Time");
            return game;
        }

        [Fact]
        public void TheHallListsMatchesByTabAndCountsSignUpsAsTheyCome()
        {
            using (Game game = Hall())
            {
                string notStarted = game.Do();
                Assert.Contains("prefabHallCell(Clone)/State: label \"未开始\"", notStarted);
                // A count of 1 on the not-started tab, before the second pupil signs up below.
                Assert.Contains("prefabHallCell(Clone)/Count: label \"1\"", notStarted);
                // Either 29 or 30 minutes is accepted, since some seconds may pass before the
                // screen is read.
                Assert.Matches("Countdown: label \"(29|30):[0-9]{2}\"", notStarted);
                string playing = game.Do("click Toggles/Playing", "wait 1");
                Assert.Contains("prefabHallCell(Clone)/State: label \"选拔赛\"", playing);
                Assert.Contains("prefabHallCell(Clone)/Class: label \"三年级\"", playing);
                Assert.DoesNotContain("未开始", playing);
                // Expect runs the click on the Finish tab and looks for the ended state on its
                // screen.
                game.Expect("State: label \"已结束\"", "click Toggles/Finish");
                game.Do("click Toggles/Notstarted", "wait 1");
                Pupil other = ToHall(game.Another("02:00:00:00:00:98"), "stu10005");
                other.Do("click SignuiButton");
                other.Until("报名成功");
                // The first pupil's hall shows the second sign-up without any click of its own.
                Assert.Contains("prefabHallCell(Clone)/Count: label \"2\"", game.Until("Count: label \"2\""));
                other.Quit();
            }
        }

        [Fact]
        public void SigningUpAndCancellingAnswerWithTheServersWords()
        {
            using (Game game = Hall())
            {
                game.Expect("《森林读书会》", "click prefabHallCell(Clone)/Book");
                game.Do("click ConfirmButton");
                game.Do("click SignuiButton");
                Assert.Contains("CancelSignuiButton", game.Until("报名成功"));
                game.Do("click ConfirmButton", "click CancelSignuiButton");
                Assert.Contains("SignuiButton", game.Until("您已取消报名"));
                game.Do("click ConfirmButton");
                // Setting the first match's state to 1 in the server data makes the next sign-up
                // click meet the refusal text.
                game.server.data.schoolMatches[0].state = 1;
                game.Expect("报名已截止", "click SignuiButton");
            }
        }

        [Fact]
        public void AMatchRunsItsSelectionThenItsDuelsToThePassNotices()
        {
            using (Game game = Hall())
            {
                Pupil other = ToHall(game.Another("02:00:00:00:00:98"), "stu10003");
                foreach (Pupil p in new[] { game.First, other })
                {
                    // Each pupil enters from the playing tab, then waits for the selection stage
                    // label.
                    p.Do("click Toggles/Playing", "wait 1", "click EnterButton");
                    p.Until("SchoolPKMatchPanel/Window/labelStage: label \"选拔赛\"");
                }
                Assert.Contains("gridPlayer/prefabPlayer(Clone)/Name: label \"李小壮\"", game.Do());
                game.Do("click btnSelection");
                // Quiz looks up the answers in book 1's question file.
                string file = game.FilePath("book/1/question.xml");
                for (int i = 0; i < 5; i++)
                {
                    // Waits for question i+1 of 5, so each answer is built from the question on
                    // screen.
                    game.Until("labelQuestionRemain: label \"" + (i + 1) + "/5题\"");
                    // Until stops once a question label is drawn. All five questions are answered
                    // right.
                    game.Do(Quiz.Answer(game.Until("AnswerPanel/Window/labelQuestion: label \""), file, true));
                }
                game.Until("SchoolPKMatchPanel/Window/btnBack");
                // Advancing match 802 past selection brings each pupil a pass notice with a rank.
                game.server.Advance(802);
                Assert.Contains("恭喜晋级成功！目前排名第一!", game.Until("恭喜晋级成功"));
                Assert.Contains("晋级成功！目前排名第二", other.Until("目前排名第二"));
                game.Do("click ConfirmButton");
                other.Do("click ConfirmButton");
                string pairs = game.Until("SchoolPKMatchPanel/Window/btnDuel");
                Assert.Contains("labelStage: label \"决赛\"", pairs);
                Assert.Contains("Left/Normal/Name: label \"张小明\"", pairs);
                other.Until("SchoolPKMatchPanel/Window/btnDuel");
                other.Do("click btnDuel");
                game.Do("click btnDuel");
                // Only round 1 is answered: Duel returns as soon as round 2's label appears.
                Quiz.Duel(game.First, new[] { file }, i => true, "Round: label \"2/");
                // The console's advance ends the duel in play as it stands.
                game.server.Advance(802);
                game.Until("恭喜晋级成功！");
                Assert.Contains("晋级失败", other.Until("晋级失败", 40));
                // After the second advance, the match's state in the server data must be 4.
                Assert.Equal(4, game.server.data.schoolMatches.First(m => m.id == 802).state);
                other.Quit();
            }
        }

        [Fact]
        public void RanksShowTheGradesClassesAndPupilsWithCrowns()
        {
            using (Game game = Hall())
            {
                string grade = game.Do("click RankButton", "wait 1");
                Assert.Contains("WindowRank/ScrollView/Grid/prefabRankCell(Clone)/Class: label \"三年级2班\"", grade);
                string pupils = game.Do("click Toggles2/Player", "wait 1");
                // The pupils tab shows both crown sprites next to the names.
                Assert.Contains("Crown: sprite \"金\"", pupils);
                Assert.Contains("Name: label \"李大壮\"", pupils);
                Assert.Contains("Crown: sprite \"铜\"", pupils);
            }
        }

        [Fact]
        public void TheTeacherCreatesAMatchThatReachesThePupilsHall()
        {
            using (Game game = Hall())
            {
                // The first user gets the record {1, 1, 3} before the teacher logs in, so the
                // teacher's class list is loaded with it.
                game.server.data.users[0].records.Add(new uint[] { 1, 1, 3 });
                Pupil teacher = game.Another("02:00:00:00:00:98");
                teacher.Login("tch20001", "teach1");
                string classes = teacher.Until("gridBook/prefabBook(Clone)/Name");
                Assert.Contains("gridClass/prefabClass(Clone)/Name: label \"三年级3班\"", classes);
                Assert.Contains("PassRate: label \"33%\"", classes);
                Assert.Contains("PassRate: label \"0%\"", classes);
                // The time is typed as tomorrow's yyyyMMdd followed by 090000. The pupil's hall
                // must then show it as MM-dd 09:00.
                teacher.Do("click prefabClass(Clone)#1", "wait 1", "click prefabBook(Clone)#1", "type inputTime " + DateTime.Now.AddDays(1).ToString("yyyyMMdd") + "090000", "click btnCreate");
                Assert.Contains("创建成功", teacher.Until("创建成功"));
                Assert.Contains("Time: label \"" + DateTime.Now.AddDays(1).ToString("MM-dd") + " 09:00\"", game.Until(DateTime.Now.AddDays(1).ToString("MM-dd") + " 09:00"));
                teacher.Quit();
            }
        }
    }
}
