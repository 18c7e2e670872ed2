/*
 * Starts the game from scratch against a local server and follows it to the login screen and
 * beyond, checking screen dumps and the game's log. Each test changes the files the server hands
 * out, reached through FilePath, or stops and starts the server's TCP side. It then waits for the
 * screen that change should bring. Quit followed by a new Start on the same Game shows what was
 * saved between runs.
 */
using System.IO;
using Xunit;

namespace BookGame.Tests
{
    /// <summary>Start-up, from HotUpdate to the login screen, against the server stand-in.</summary>
    public class StartTests
    {
        [Fact]
        public void StartUpReachesTheLoginScreen()
        {
            using (Game game = new Game())
            {
                game.Start();
                string screen = game.Until("btnLogin");
                Assert.Contains("labelVersion: label \"v1.0.0\"", screen);
                Assert.Contains("btnFinger: [click]", screen);
                // The log records the HTTP request for the asset bundle with its 200 status.
                Assert.Contains("GET /AssetBundle/Android/child.book 200", game.Log());
            }
        }
    
        [Fact]
        public void StartUpRetriesUntilTheFilesAndTheGameServerAreThere()
        {
            using (Game game = new Game())
            {
                // The version file is kept in memory, then deleted, and written back once the
                // retry text has appeared.
                string version = File.ReadAllText(game.FilePath("version.book"));
                File.Delete(game.FilePath("version.book"));
                // With TCP stopped as well, the start meets both failures in turn: first the
                // missing version file, then the lost connection.
                game.server.StopTcp();
                game.Start();
                Assert.Contains("获取版本信息失败(404 Not Found)，正在重试", game.Until("获取版本信息失败"));
                File.WriteAllText(game.FilePath("version.book"), version);
                Assert.Contains("与服务器失去连接，是否重连？", game.Until("与服务器失去连接"));
                game.server.StartTcp();
                // Confirm retries the connection now that TCP is back.
                game.Do("click ConfirmButton");
                string screen = game.Login("stu10001", "abc123");
                Assert.Contains("labelName: label \"张小明\"", game.Until("labelName"));
            }
        }

        [Fact]
        public void AHigherVersionIsInstalledOnAPersonalDeviceAndUpdatedOnASchoolDevice()
        {
            using (Game game = new Game())
            {
                game.Start();
                game.Until("btnLogin");
                game.Quit();
                // version=2 with an apk address on the server's HTTP port.
                string newer = "version=2\napkUrl=http://127.0.0.1:" + game.server.httpPort + "/book.apk\nverCharacter=1\nverEffect=1\nverSound=1\nverBg=1\n";
                File.WriteAllText(game.FilePath("version.book"), newer);
                game.Start();
                // Eight seconds give the start time to read the new version and act on it.
                game.Do("wait 8");
                // Started without an id string, the log shows the device Update call with the apk
                // address.
                Assert.Contains("device: Update(http://127.0.0.1:" + game.server.httpPort + "/book.apk)", game.Log());
            }
            using (Game game = new Game())
            {
                File.WriteAllText(game.FilePath("version.book"), "version=2\napkUrl=http://127.0.0.1:" + game.server.httpPort + "/book.apk\nverCharacter=1\nverEffect=1\nverSound=1\nverBg=1\n");
                // Started with an id string, the apk is fetched into the player's cache and an
                // activity is started. The cached file must equal the served one.
                game.Start("02:00:00:00:00:99");
                game.Do("wait 8");
                Assert.Contains("startActivity", game.Log());
                Assert.Equal(File.ReadAllText(game.FilePath("book.apk")), File.ReadAllText(Path.Combine(game.playerData, "cache", "book.apk")));
            }
        }

        [Fact]
        public void TheHeartbeatGoesOutAndALostConnectionReconnectsOrLogsOut()
        {
            using (Game game = new Game())
            {
                game.Start("02:00:00:00:00:99", 10);
                game.Login("stu10001", "abc123");
                game.Until("labelName");
                // A 31-second wait must contain at least one heartbeat, which the server logs by
                // account.
                game.Do("wait 31");
                Assert.Contains("heartbeat from stu10001", game.Log());

                // Closing every server session drops the client, which then asks whether to
                // reconnect.
                foreach (var s in game.server.Sessions())
                    s.Close();
                game.Until("与服务器失去连接，是否重连？");
                game.Do("click ConfirmButton");
                Assert.Contains("labelName: label \"张小明\"", game.Until("labelName"));

                // A reconnect that fails asks again, and waits for the pupil however long it takes.
                game.server.StopTcp();
                game.Until("与服务器失去连接，是否重连？");
                // With TCP still stopped, the reconnect fails and the question appears again.
                game.Do("click ConfirmButton", "wait 1");
                game.Until("与服务器失去连接，是否重连？");
                game.server.StartTcp();
                // Eight seconds after the server is back, the question is still shown.
                Assert.Contains("与服务器失去连接，是否重连？", game.Do("wait 8"));
                // Cancel leads back to the login screen.
                game.Do("click CancelButton");
                Assert.Contains("btnLogin", game.Until("btnLogin"));
            }
        }
    
        [Fact]
        public void TheDownloadedLuaRunsAtTheNextStartAndWhenTheGameStops()
        {
            using (Game game = new Game())
            {
                game.Start();
                game.Until("btnLogin");
                game.Quit();
                // The place where the first start saved the downloaded script.
                string script = Path.Combine(game.playerData, "persistent", "MyLuaFile", "myLuaFile.lua.txt");
                Assert.Equal(File.ReadAllText(game.FilePath("myLuaFile.lua.txt")), File.ReadAllText(script));
                // Scripts the server no longer has are kept as they were saved.
                File.Move(game.FilePath("myLuaFile.lua.txt"), game.FilePath("old.lua.txt"));
                game.Start();
                // The version label gains " (lua)" once the saved script has run at start.
                Assert.Contains("labelVersion: label \"v1.0.0 (lua)\"", game.Until("btnLogin"));
                game.Quit();
                // Both lines come from the script: one when it loads, and one when the game stops
                // at Quit.
                Assert.Contains("[lua] [util]\tmyLuaFile loaded", game.Log());
                Assert.Contains("[lua] [util]\tmyLuaDisable ran", game.Log());
                Assert.Equal(File.ReadAllText(game.FilePath("old.lua.txt")), File.ReadAllText(script));
            }
        }
    }
}
