using Xunit;

namespace BookGame.Tests
{
    /// <summary>The inter-school contest: its hall, a match's detail, its stages.</summary>
    public class InterscholasticTests
    {
        const string Hall = "UI Root/InterscholasticHall/Window/";
        const string Cell = Hall + "ScrollView/Grid/prefabHallCell(Clone)/";

        static Game ToHall()
        {
            Game game = new Game();
            game.Start("02:00:00:00:00:99");
            game.Login("stu10001", "abc123");
            game.Until("labelName");
            game.Do("click btnSchoolPK");
            game.Until("prefabHallCell(Clone)/Time");
            game.Do("click SchoolPKHall/Toggles/Interscholastic");
            game.Until(Cell + "Countdown");
            return game;
        }

        [Fact]
        public void TheHallListsMatchesByTabAndRefusesOneNotStarted()
        {
            using (Game game = ToHall())
            {
                string notStarted = game.Do();
                Assert.Contains(Cell + "Grade: label \"三年级\"", notStarted);
                Assert.Contains(Cell + "Count: label \"6\"", notStarted);
                Assert.Matches("Countdown: label \"(44|45):[0-9]{2}\"", notStarted);
                game.Expect("比赛尚未开始", "click " + Cell + "EnterButton");
                game.Do("click ConfirmButton");
                Assert.Contains(Cell + "EnterButton/Label: label \"查看\"", game.Expect("查看", "click " + Hall + "Toggles/Finish"));
                Assert.Contains(Cell + "EnterButton/Label: label \"进入\"", game.Expect("进入", "click " + Hall + "Toggles/Playing"));
            }
        }

        [Fact]
        public void EnteringAMatchDownloadsItsBooksAndFollowsItsPairingsPassChampionAndEnd()
        {
            using (Game game = ToHall())
            {
                game.Do("click " + Hall + "Toggles/Playing", "wait 1", "click " + Cell + "EnterButton");
                string selection = game.Until("prefabSelectionCell(Clone)/Detail/Right/Name");
                Assert.Contains("Stage/Round2/Bg/Label: label \"决赛\"", selection);
                Assert.Contains("Detail/Left/Name: label \"青山实验小学\"", selection);
                Assert.Contains("Detail/Right/Name: label \"江边小学\"", selection);
                Assert.Contains("Detail/Watch/Label: label \"等待开赛\"", selection);
                Assert.Contains("GET /book/2/question.xml 200", game.Log());
                game.server.AdvanceInter(902);
                Assert.Contains("ConfirmPanelInter/Window/Pass/Rank: label \"1位\"", game.Until("晋级下一轮"));
                game.Do("click ConfirmPanelInter/Window/ConfirmButton");
                game.server.AdvanceInter(902);
                string over = game.Until("圆满结束");
                Assert.Contains("Over/SchoolName: label \"青山实验小学\"", over);
                Assert.Contains("WindowChampion/FiveChildPoint/Name5: label \"周大伟\"", over);
                game.Do("click ConfirmPanelInter/Window/ConfirmButton", "click InterscholasticMatchPanel/Window/BackButton");
                game.Until(Cell + "Countdown");
            }
        }

        [Fact]
        public void AFinishedMatchShowsItsChampionRanksAndASchoolsRecord()
        {
            using (Game game = ToHall())
            {
                game.Do("click " + Hall + "Toggles/Finish", "wait 1", "click " + Cell + "EnterButton");
                string champion = game.Until("WindowChampion/FiveChildPoint/Name5");
                Assert.Contains("InterscholasticMatchPanel/Window/Title: label \"青山实验小学\"", champion);
                string schools = game.Expect("WindowRank/Rank/Name", "click WindowChampion/RankButton");
                Assert.Contains("preferbInterRankCell(Clone)/School: label \"江边小学\"", schools);
                Assert.Contains("WindowRank/Rank/School: label \"青山实验小学\"", schools);
                string players = game.Expect("Name: label \"周大伟\"", "click WindowRank/Toggles/Person");
                Assert.Contains("WindowRank/Rank/Name: label \"张小明\"", players);
                game.Do("click WindowRank/BackButton");
                string record = game.Expect("获得冠军", "click InterscholasticMatchPanel/Window/AchievementButton");
                Assert.Contains("1、选拔赛中1胜0负总分3分，净胜分3分，位列第1名，晋级，对手分别为江边小学", record);
                Assert.Contains("2、决赛中以3:0淘汰 江边小学,获得冠军", record);
            }
        }

        [Fact]
        public void TheDetailShowsASchoolsFivePlayersWhoMayBeLikedOnceADay()
        {
            using (Game game = ToHall())
            {
                game.Do("click " + Hall + "Toggles/Playing", "wait 1", "click " + Cell + "Detail");
                game.Until("Child5/Name");
                string detail = game.Until("《会说话的风筝》");
                Assert.Contains("Title: label \"冬季校际阅读赛  3年级\"", detail);
                Assert.Contains("BookList: label \"比赛书目（1本）：《会说话的风筝》  \"", detail);
                Assert.Contains("Child5/Name: label \"周大伟\"", detail);
                Assert.Contains("Child2/ThumbsUp/Label: label \"1\"", game.Expect("Child2/ThumbsUp: sprite \"点赞\"", "click Child2/ThumbsUp"));
                game.Expect("每日只能点赞1次", "click Child3/ThumbsUp");
            }
        }
    }
}
