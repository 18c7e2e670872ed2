/*
 * Drives the inter-school contest from the main screen's school PK hall: the match list, match
 * 902's selection, semi-final and final, the round invitation, the match room and watching a
 * pairing. The test moves the server on itself. Each AdvanceInter(902) is followed by a wait for
 * the next stage's text, while interPrepareSeconds, interQuestions and hearts change the room's
 * call delay, question count and heartbeats. NewSchool and Enter edit the server's data before the
 * player reads it, so those calls must come first.
 */
extern alias server;
using System.Linq;
using Xunit;

namespace BookGame.Tests
{
    /// <summary>The inter-school contest: its hall, a match's detail, its stages, the invitation to a round, its room and watching it.</summary>
    public class InterscholasticTests
    {
        /// <summary>
        /// Hall is the root path of the hall window, and Cell is the path of its first match cell.
        /// Both are used for clicks and label checks.
        /// </summary>
        const string Hall = "UI Root/InterscholasticHall/Window/";
        const string Cell = Hall + "ScrollView/Grid/prefabHallCell(Clone)/";

        /// <summary>
        /// AtMainScreen runs prepare before the player starts. The one-second wait comes before the
        /// Interscholastic toggle is clicked, and the hall counts as open once the first cell's
        /// countdown shows.
        /// </summary>
        static Game ToHall(string account = "stu10001", System.Action<Game> prepare = null)
        {
            Game game = Game.AtMainScreen(account, "02:00:00:00:00:99", prepare);
            game.Do("click btnSchoolPK");
            game.Until("SchoolPKHall/Toggles/Interscholastic");
            game.Do("wait 1", "click SchoolPKHall/Toggles/Interscholastic");
            game.Until(Cell + "Countdown");
            return game;
        }

        /// <summary>A third-grade school of the data's own, its players 选手N1, 选手N2 …; returns its team as a match lists it.</summary>
        static uint[] NewSchool(Game game, uint school, int players)
        {
            // The class takes the school's id and grade 3, and players get ids school*10+1 onward.
            // For example, school 4 with 5 players gives the team {4, 41, 42, 43, 44, 45}: the
            // school id first, then its players.
            game.server.data.schools.Add(new server::GameServer.School { id = school, name = school + "号小学" });
            game.server.data.classes.Add(new server::GameServer.ClassInfo { id = school, school = school, gradeNo = 3, classNo = 1 });
            uint[] team = new[] { school }.Concat(Enumerable.Range(1, players).Select(i => school * 10 + (uint)i)).ToArray();
            foreach (uint id in team.Skip(1))
                game.server.data.users.Add(new server::GameServer.User { id = id, name = "选手" + id, classID = school });
            return team;
        }

        /// <summary>Into the match in play, its round about to be called at once.</summary>
        static string Enter(Game game)
        {
            // Setting the preparation time to zero before entering means the round the server
            // calls next needs no wait. The selection screen counts as shown once the right
            // school's name appears.
            game.server.interPrepareSeconds = 0;
            game.Do("click " + Hall + "Toggles/Playing", "wait 1", "click " + Cell + "EnterButton");
            return game.Until("prefabSelectionCell(Clone)/Detail/Right/Name");
        }

        [Fact]
        public void TheHallListsMatchesByTabAndRefusesOneNotStarted()
        {
            using (Game game = ToHall())
            {
                string notStarted = game.Do();
                Assert.Contains(Cell + "Grade: label \"三年级\"", notStarted);
                // The first cell is the match not yet started: grade three, 10 entries, and a
                // countdown of 44 or 45 minutes. Entering it shows the refusal, which
                // ConfirmButton dismisses.
                Assert.Contains(Cell + "Count: label \"10\"", notStarted);
                Assert.Matches("Countdown: label \"(44|45):[0-9]{2}\"", notStarted);
                game.Expect("比赛尚未开始", "click " + Cell + "EnterButton");
                game.Do("click ConfirmButton");
                // The same cell's button label changes with the tab, one label on Finish and
                // another on Playing.
                Assert.Contains(Cell + "EnterButton/Label: label \"查看\"", game.Expect("查看", "click " + Hall + "Toggles/Finish"));
                Assert.Contains(Cell + "EnterButton/Label: label \"进入\"", game.Expect("进入", "click " + Hall + "Toggles/Playing"));
            }
        }

        [Fact]
        public void EnteringAMatchDownloadsItsBooksAndFollowsItsRoundsPassesChampionAndEnd()
        {
            using (Game game = ToHall("stu10004"))
            {
                string selection = Enter(game);
                Assert.Contains("Stage/Round2/Bg/Label: label \"决赛\"", selection);
                Assert.Contains("Detail/Left/Name: label \"江边小学\"", selection);
                Assert.Contains("Detail/Right/Name: label \"青山实验小学\"", selection);
                Assert.Contains("Detail/Watch/Label: label \"等待开赛\"", selection);
                // Entering fetched book 2's question file, which the server's log records with
                // status 200.
                Assert.Contains("GET /book/2/question.xml 200", game.Log());
                // The first advance starts selection round one and the watch button becomes live.
                // The second ends it and shows the pass dialog at rank 2.
                game.server.AdvanceInter(902);
                Assert.Contains("Detail/Watch/Label: label \"观战\"", game.Until("选拔赛第一轮进行中"));
                game.server.AdvanceInter(902);
                Assert.Contains("ConfirmPanelInter/Window/Pass/Rank: label \"2位\"", game.Until("Pass/Pass: label \"晋级下一轮\""));
                game.Do("click ConfirmPanelInter/Window/ConfirmButton", "click Stage/Round1/StageButton");
                // The newspaper for stage round 1 shows that round's result, with 江边小学 as School1
                // and 0 as Score2.
                string paper = game.Expect("WindowMatchResult/Score/School1", "click prefabSelectionCell(Clone)/Detail/Newspaper");
                Assert.Contains("WindowMatchResult/Score/School1: label \"江边小学\"", paper);
                Assert.Contains("WindowMatchResult/Score/Score2: label \"0\"", paper);
                game.Do("click WindowMatchResult/BackButton");
                // Two more advances run the final and end it. The end screen names the champion
                // school and its fifth player, and the panel's back button returns to the hall.
                game.server.AdvanceInter(902);
                game.Until("决赛进行中");
                game.server.AdvanceInter(902);
                string over = game.Until("圆满结束");
                Assert.Contains("Over/SchoolName: label \"青山实验小学\"", over);
                Assert.Contains("WindowChampion/FiveChildPoint/Name5: label \"周大伟\"", over);
                game.Do("click ConfirmPanelInter/Window/ConfirmButton", "click InterscholasticMatchPanel/Window/BackButton");
                game.Until(Cell + "Countdown");
            }
        }

        [Fact]
        public void AFourSchoolMatchsSelectionSendsAllOnAndItsFinalIsBetweenItsSemiFinalWinners()
        {
            using (Game game = ToHall("stu10004"))
            {
                // Match 902 is edited in place before Enter: its schools are reversed, then school
                // 4 is put first and school 5 last, each with five players.
                var m = game.server.data.interMatches.Find(x => x.id == 902);
                m.schools.Reverse();
                foreach (uint school in new uint[] { 4, 5 })
                    m.schools.Insert(school == 4 ? 0 : m.schools.Count, NewSchool(game, school, 5));
                m.allStage = "0,4,2";
                Enter(game);
                game.server.AdvanceInter(902);
                game.Until("选拔赛第一轮进行中");
                game.server.AdvanceInter(902);
                // After selection round one the account's school stands third and still goes on.
                Assert.Contains("ConfirmPanelInter/Window/Pass/Rank: label \"3位\"", game.Until("Pass/Pass: label \"晋级下一轮\""));
                game.Do("click ConfirmPanelInter/Window/ConfirmButton");
                game.server.AdvanceInter(902);
                game.Until("半决赛进行中");
                game.server.AdvanceInter(902);
                game.Until("战胜 5号小学");
                // A player of the school the semi-final put out, at the main screen as the final's players are invited.
                Pupil loser = game.Another("02:00:00:00:00:98", 1);
                loser.Login("stu10001", "abc123");
                loser.Until("labelName");
                // With three seconds of preparation, the final's invitation would show within the
                // loser's one-second wait if it were sent to that player.
                game.server.interPrepareSeconds = 3;
                game.server.AdvanceInter(902);
                Assert.DoesNotContain("InvitationWindow", loser.Do("wait 1"));
                game.Do("click ConfirmPanelInter/Window/ConfirmButton");
                // Up to 40 seconds are allowed for the final's title, since the round is now
                // called after the three-second preparation.
                game.Until("Window/Title: label \"决赛进行中\"", 40);
                game.server.AdvanceInter(902);
                game.Until("圆满结束");
                game.Do("click ConfirmPanelInter/Window/ConfirmButton");
                // The record shows one line per stage: third in selection, a 0:0 win over school
                // 5, then a 0:0 final loss to school 4.
                string record = game.Expect("获得亚军", "click InterscholasticMatchPanel/Window/AchievementButton");
                Assert.Contains("1、选拔赛中0胜1负总分0分，净胜分0分，位列第3名，晋级", record);
                Assert.Contains("2、半决赛中以0:0淘汰 5号小学,晋级", record);
                Assert.Contains("3、决赛中以0:0不敌 4号小学,获得亚军", record);
                loser.Quit();
            }
        }

        [Fact]
        public void APlayerIsInvitedToARoundAnswersInItsRoomAndComesBackToTheMatch()
        {
            using (Game game = new Game())
            {
                // The invitation counts down on the game's clock: at the real pace, as the server's.
                game.Start("02:00:00:00:00:99", 1);
                game.Login("stu10001", "abc123");
                game.Until("labelName");
                // The 12-second preparation is counted at speed 1, matching the server's clock,
                // and each pairing has 2 questions.
                game.server.interPrepareSeconds = 12;
                game.server.interQuestions = 2;
                game.server.AdvanceInter(902);
                Assert.Contains("是否先前往比赛大厅看看？", game.Until("冬季校际阅读赛-三年级选拔赛将在"));
                Assert.Contains("InvitationWindow/Countdown: label", game.Until("系统将在倒计时结束后将你传送至比赛场地"));
                // Up to 30 seconds are allowed for the room, since the invitation counts down
                // before the player is moved there.
                string room = game.Until("InterscholasticRoomPanel/Window/SchoolRight/Player/P5/Name", 30);
                Assert.Contains("SchoolLeft/Player/P1/Name: label \"张小明\"", room);
                Assert.Contains("SchoolRight/Name: label \"江边小学\"", room);
                // Quiz.Duel plays the room with book 2's question file and answers each question
                // right. With two questions the left school's score is 2, and the pass dialog
                // shows rank 1.
                string seen = Quiz.Duel(game.First, new[] { game.FilePath("book/2/question.xml") }, i => true, "晋级下一轮", "InterscholasticRoomPanel");
                Assert.Contains("InterscholasticRoomPanel/Window/SchoolLeft/Score: label \"2\"", seen);
                Assert.Contains("ConfirmPanelInter/Window/Pass/Rank: label \"1位\"", seen);
                game.Until("InterscholasticMatchPanel/Window/BackButton");
            }
        }

        [Fact]
        public void AHeartbeatLeftUnansweredInTheRoomAsksToReconnect()
        {
            using (Game game = ToHall())
            {
                Enter(game);
                game.server.AdvanceInter(902);
                game.Until("InterscholasticRoomPanel/Window/Question/Question");
                // While the server still answers heartbeats, 12 seconds in the room bring no
                // lost-connection prompt. Turning hearts off brings the reconnect question.
                Assert.DoesNotContain("与服务器失去连接", game.Do("wait 12"));
                game.server.hearts = false;
                game.Until("与服务器失去连接，是否重连？");
            }
        }

        [Fact]
        public void APairingInPlayIsWatchedFromTheMatchAndLeft()
        {
            using (Game game = ToHall("stu10004"))
            {
                Enter(game);
                game.server.AdvanceInter(902);
                // Once the first round runs, the watch button is live. Clicking it opens the room
                // with a Quit button, and Quit leads back to the match in play.
                game.Until("Detail/Watch/Label: label \"观战\"");
                string room = game.Expect("InterscholasticRoomPanel/Window/Question/Question", "click prefabSelectionCell(Clone)/Detail/Watch");
                Assert.Contains("SchoolLeft/Name: label \"江边小学\"", room);
                Assert.Contains("InterscholasticRoomPanel/Window/Quit: [click]", room);
                game.Expect("选拔赛第一轮进行中", "click InterscholasticRoomPanel/Window/Quit");
            }
        }

        [Fact]
        public void AFinishedMatchShowsItsChampionRanksAndASchoolsRecord()
        {
            using (Game game = ToHall())
            {
                // The Finish tab's first cell opens the finished match. Its title names the
                // champion school.
                game.Do("click " + Hall + "Toggles/Finish", "wait 1", "click " + Cell + "EnterButton");
                string champion = game.Until("WindowChampion/FiveChildPoint/Name5");
                Assert.Contains("InterscholasticMatchPanel/Window/Title: label \"青山实验小学\"", champion);
                // The rank window lists schools first; the Person toggle switches it to players.
                string schools = game.Expect("WindowRank/Rank/Name", "click WindowChampion/RankButton");
                Assert.Contains("preferbInterRankCell(Clone)/School: label \"江边小学\"", schools);
                Assert.Contains("WindowRank/Rank/School: label \"青山实验小学\"", schools);
                string players = game.Expect("Name: label \"周大伟\"", "click WindowRank/Toggles/Person");
                Assert.Contains("WindowRank/Rank/Name: label \"张小明\"", players);
                game.Do("click WindowRank/BackButton");
                // The record for this account's school shows one win with 3 points in selection
                // and a 3:0 final.
                string record = game.Expect("获得冠军", "click InterscholasticMatchPanel/Window/AchievementButton");
                Assert.Contains("1、选拔赛中1胜0负总分3分，净胜分3分，位列第1名，晋级，对手分别为江边小学", record);
                Assert.Contains("2、决赛中以3:0淘汰 江边小学,获得冠军", record);
            }
        }

        [Fact]
        public void TheDetailShowsASchoolsFivePlayersWhoMayBeLikedOnceADay()
        {
            using (Game game = ToHall(prepare: g =>
            {
                // Match 901 is set to begin 26 h 30 min from now, and match 902 gains school 4
                // with only three players.
                g.server.data.interMatches.Find(x => x.id == 901).begin = System.DateTime.Now.AddHours(26).AddMinutes(30);
                g.server.data.interMatches.Find(x => x.id == 902).schools.Add(NewSchool(g, 4, 3));
            }))
            {
                // A match more than a day off counts all its hours.
                game.Do("click " + Cell + "Detail");
                // A start more than a day away counts all its hours, 26, rather than wrapping at
                // 24.
                Assert.Matches("Title/Countdown: label \"26小时[0-9]+分后开赛\"", game.Until("Title/Countdown"));
                game.Do("click InterscholasticDetail/Window/BackButton");
                game.Until(Cell + "Countdown");
                game.Do("click " + Hall + "Toggles/Playing", "wait 1", "click " + Cell + "Detail");
                game.Until("Child5/Name");
                string detail = game.Until("《会说话的风筝》");
                Assert.Contains("Title: label \"冬季校际阅读赛  3年级\"", detail);
                Assert.Contains("BookList: label \"比赛书目（1本）：《会说话的风筝》  \"", detail);
                Assert.Contains("Child5/Name: label \"周大伟\"", detail);
                // A first like on Child2 raises its count to 1. A second like the same day, even
                // on another player, is refused.
                Assert.Contains("Child2/ThumbsUp/Label: label \"1\"", game.Expect("Child2/ThumbsUp: sprite \"点赞\"", "click Child2/ThumbsUp"));
                game.Expect("每日只能点赞1次", "click Child3/ThumbsUp");
                // A school of three shows its three and none of the school shown before.
                game.Do("click ConfirmButton");
                // The third school cell is school 4. It shows players 41 to 43 and no fourth child
                // left over from the school shown before.
                string three = game.Expect("Child1/Name: label \"选手41\"", "click prefabSchoolCell(Clone)#3");
                Assert.Contains("Child3/Name: label \"选手43\"", three);
                Assert.DoesNotContain("Child4", three);
            }
        }
    }
}
