/*
 * Checks the PvP flow: the hall, auto matching into a room, two pupils on separate devices sharing
 * a room, the 1v1 duel and its result. RobotRoom reaches a room on one device whose opponent is
 * the server's robot, while ToRoom sends a Pupil on another device through login and auto match.
 * Duel starts the match and lets Quiz answer from the two books' question files until the result
 * window. Server settings such as match wait, duel length and robot timing are set before the
 * steps they shape.
 */
using System;
using System.Linq;
using Xunit;

namespace BookGame.Tests
{
    /// <summary>The PVP hall, rooms, the 1v1 duel and its result.</summary>
    public class PvpTests
    {
        /// <summary>
        /// Paths of the question files for books 1 and 2, handed to Quiz so it can answer.
        /// </summary>
        static string[] Books(Game game)
        {
            return new[] { game.FilePath("book/1/question.xml"), game.FilePath("book/2/question.xml") };
        }

        /// <summary>
        /// Logs the pupil in with the shared test password, opens PvP and presses auto match.
        /// </summary>
        static void ToRoom(Pupil pupil, string account)
        {
            pupil.Login(account, "abc123");
            pupil.Until("labelName");
            pupil.Do("click btnPvp");
            pupil.Until("PvpMainPanel/Window/btnMatch");
            pupil.Do("click btnMatch", "click btnAutoMatch");
        }

        /// <summary>
        /// Both robot bounds get the same value before any further preparation runs; the method
        /// returns once the robot's name fills the second slot.
        /// </summary>
        static Game RobotRoom(Action<Game> prepare = null)
        {
            Game game = Game.AtMainScreen(mac: "02:00:00:00:00:99", prepare: g =>
            {
                g.server.robotFrom = g.server.robotTo = 600000;
                if (prepare != null)
                    prepare(g);
            });
            game.Do("click btnPvp");
            game.Until("PvpMainPanel/Window/btnMatch");
            game.Do("click btnMatch", "click btnAutoMatch");
            game.Until("Slot1/Name: label \"机器人小智\"");
            return game;
        }

        /// <summary>Answers each question as told until the result shows; returns every screen seen.</summary>
        static string Duel(Game game, Func<int, bool> right)
        {
            // The two-second wait comes before pressing start; right gets each question's index
            // and says whether to answer it correctly.
            game.Do("wait 2", "click StartButton");
            return Quiz.Duel(game.First, Books(game), right, "PvpResultPanel/Window");
        }

        [Fact]
        public void TheHallShowsTheScoresAndAutoMatchReachesARoom()
        {
            using (Game game = RobotRoom())
            {
                // A book not yet on the device fills in its name once downloaded.
                string room = game.Until("Info/Bookname");
                Assert.Contains("Member/Slot0/Name: label \"张小明\"", room);
                // Either of the two test books may be chosen.
                Assert.Matches("Info/Bookname: label \"(森林读书会|会说话的风筝)\"", room);
                // The room owner gets a clickable start button.
                Assert.Contains("StartButton: [click]", room);
                game.Do("click PvpRoomPanel/Window/BackButton");
                game.Until("PvpFacePanel/Window/btnAutoMatch");
                game.Do("click PvpFacePanel/Window/btnBack");
                // Backing out to the PvP main window shows the pupil's score, 100.
                Assert.Contains("labelPvpScore: label \"100\"", game.Until("labelPvpScore"));
            }
        }

        [Fact]
        public void TwoPupilsShareARoomThatTheyLeaveOrAreKickedFromOrTheOwnerDisbands()
        {
            using (Game game = new Game())
            {
                game.server.matchWaitMs = 10000;
                Pupil a = game.Another("02:00:00:00:00:98");
                Pupil b = game.Another("02:00:00:00:00:97");
                ToRoom(a, "stu10003");
                ToRoom(b, "stu10005");
                // The first to match owns the room and sees the start button; the question file
                // download shows in the log with status 200, and the second pupil gets no start
                // button.
                Assert.Contains("StartButton: [click]", a.Until("Slot1/Name: label \"李小壮\""));
                Assert.Matches("GET /book/[0-9]+/question.xml 200", game.Log());
                Assert.DoesNotContain("StartButton", b.Until("Slot0/Name: label \"李大壮\""));

                // The guest leaving returns it to auto match and empties the owner's second slot.
                b.Do("click PvpRoomPanel/Window/BackButton", "wait 1");
                Assert.Contains("PvpFacePanel/Window/btnAutoMatch", b.Do());
                Assert.DoesNotContain("Slot1/Name", a.Do("wait 1"));

                a.Do("click PvpRoomPanel/Window/BackButton", "wait 1", "click btnAutoMatch");
                b.Do("click btnAutoMatch");
                b.Until("Slot0/Name: label \"李大壮\"");
                b.Do("wait 3");
                var room = game.server.rooms.Values.First();
                // The kick is made through the server with the room's participant; only the guest
                // sees the kicked message, and the owner's second slot empties.
                Assert.True(game.server.Kick(room.id, room.participant.id));
                Assert.Contains("你被房主踢出了房间", b.Until("你被房主踢出了房间"));
                string owner = a.Do("wait 1");
                Assert.DoesNotContain("你被房主踢出了房间", owner);
                Assert.DoesNotContain("Slot1/Name", owner);
                b.Do("click ConfirmButton", "wait 1");

                a.Do("click PvpRoomPanel/Window/BackButton", "wait 1", "click btnAutoMatch");
                b.Do("click btnAutoMatch");
                b.Until("Slot0/Name: label \"李大壮\"");
                b.Do("wait 3");
                a.Do("click PvpRoomPanel/Window/BackButton");
                // After the owner leaves, the guest is told the owner left the room.
                Assert.Contains("房主离开了房间", b.Until("房主离开了房间"));
                a.Quit();
                b.Quit();
            }
        }

        [Fact]
        public void TheDuelRunsTheBooksQuestionsAndEndsInAWinLossOrDraw()
        {
            using (Game game = RobotRoom())
            {
                // All answers right give a win, the winner's name and a combo sprite, and the bag
                // then shows 130 gold.
                string win = Duel(game, i => true);
                Assert.Contains("Result/Result: sprite \"胜利彩带\"", win);
                Assert.Contains("Result/Winner/Name: label \"张小明\"", win);
                Assert.Contains("sprite \"prefabCombo0\"", win);
                game.Do("click PvpResultPanel/Window/BackButton", "wait 1", "click PvpFacePanel/Window/btnBack", "wait 1", "click PvpMainPanel/Window/btnBack", "wait 1", "click btnBag");
                Assert.Contains("labelGold: label \"130\"", game.Until("BagPanel/Window/labelGold"));
            }
            using (Game game = RobotRoom())
            {
                string loss = Duel(game, i => false);
                Assert.Contains("Result/Result: sprite \"失败彩带\"", loss);
                Assert.Contains("不要气馁，请继续加油！", loss);
            }
            using (Game game = RobotRoom(g => g.server.duelSeconds = 12))
            {
                game.Do("wait 2", "click StartButton");
                // With a 12 second duel and no answers, the match ends in a draw, waited for up to
                // 40.
                string draw = game.Until("PvpResultPanel/Window", 40);
                Assert.Contains("此局为平局，没有对应收益！", draw);
            }
        }

        [Fact]
        public void AnOpponentWhoLeavesOrNeverJoinsIsReported()
        {
            using (Game game = new Game())
            {
                game.server.matchWaitMs = 10000;
                game.Start("02:00:00:00:00:99");
                Pupil other = game.Another("02:00:00:00:00:98");
                ToRoom(other, "stu10003");
                ToRoom(game.First, "stu10001");
                other.Until("Slot1/Name: label \"张小明\"");
                other.Do("wait 2", "click StartButton");
                game.Until("Pvp11Panel/Window/Round");
                other.Until("Pvp11Panel/Window/Round");
                // Quitting with true mid-duel drops this player, and the other pupil is told its
                // opponent went offline.
                game.Quit(true);
                Assert.Contains("对方玩家已掉线！", other.Until("对方玩家已掉线！"));
                other.Do("click ConfirmButton");
            }
            using (Game game = new Game())
            {
                game.server.matchWaitMs = 10000;
                game.Start("02:00:00:00:00:99");
                Pupil other = game.Another("02:00:00:00:00:98");
                ToRoom(other, "stu10003");
                ToRoom(game.First, "stu10001");
                other.Until("Slot1/Name: label \"张小明\"");
                // Quitting before the room owner, the other pupil, presses start means the
                // opponent never joined, which the owner is told.
                game.Quit(true);
                other.Do("wait 2", "click StartButton");
                Assert.Contains("对方玩家未加入房间！", other.Until("对方玩家未加入房间！"));
            }
        }
    }
}
