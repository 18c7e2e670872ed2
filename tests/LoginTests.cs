/*
 * Drives the game through scripted screen commands to check the ways the login screen lets a pupil
 * in: account and password, initials, QR code, fingerprint, face, tourist mode, a private device's
 * saved account and the maintenance codes typed as passwords. Each test opens its own Game and
 * reads the screen text that Do, Until and Expect hand back. It changes the test server's data
 * before or between steps to force a case. Quitting and starting the same Game again stands for a
 * restart on one device, so what that device saved carries over.
 */
using System;
using System.Linq;
using Xunit;

namespace BookGame.Tests
{
    /// <summary>Each way LoginPanel logs a pupil in, and out, from the login screen.</summary>
    public class LoginTests
    {
        /// <summary>
        /// A fixed device address; the saved-account and maintenance tests start on it rather than
        /// on the default device.
        /// </summary>
        const string Private = "02:00:00:00:00:99";

        [Fact]
        public void AccountAndPasswordReachTheMainScreenAndTheTeacherTheMatchCreation()
        {
            using (Game game = new Game())
            {
                game.Start();
                game.Login("stu10001", "abc123");
                string main = game.Until("labelName");
                Assert.Contains("labelName: label \"张小明\"", main);
                Assert.Contains("labelClass: label \"三年级2班\"", main);
                // The same Game is quit and started again for a teacher account, which lands on
                // the match creation window instead of the pupil's main screen.
                game.Quit();
                game.Start();
                game.Login("tch20001", "teach1");
                Assert.Contains("SchoolPKCreatePanel/Window", game.Until("SchoolPKCreatePanel/Window"));
            }
        }

        [Fact]
        public void FieldChecksAndRefusalsShowTheirMessages()
        {
            using (Game game = new Game())
            {
                game.Start();
                game.Until("btnLogin");
                // Each try waits a second, types both fields and presses login, then checks the
                // message and closes it with ConfirmButton, so the next try starts from the bare
                // login screen.
                void Try(string text, string account, string password)
                {
                    game.Expect(text, "wait 1", "type inputStudentID " + account, "type inputPassword " + password, "click btnLogin");
                    game.Do("click ConfirmButton");
                }
                Try("请输入账号", "", "abc123");
                Try("请输入密码", "stu10001", "");
                // The hyphen makes the account fail the digits-and-letters rule.
                Try("账号只能输入由数字和字母组成", "stu-10001", "abc123");
                Try("账号或密码错误", "stu10001", "wrong1");
                // A high minimum version forces the too-low-version refusal; it is put back to
                // 1.0.0 at once so the later tries are not refused for it.
                game.server.data.minVersion = "9.0.0";
                Try("当前版本太低，请更新版本", "stu10001", "abc123");
                game.server.data.minVersion = "1.0.0";
                DateTime now = DateTime.Now;
                // Times are kept as hour*100+minute: at 14:20 this gives from 1300 and to 1559, so
                // the current time lies inside the school's no-play window.
                game.server.data.schools[0].noPlayFrom = (ushort)(now.AddHours(-1).Hour * 100);
                game.server.data.schools[0].noPlayTo = (ushort)(now.AddHours(1).Hour * 100 + 59);
                Try("之间是系统休息时间！", "stu10001", "abc123");
                // Both bounds go back to 0 before the rest-time case.
                game.server.data.schools[0].noPlayFrom = game.server.data.schools[0].noPlayTo = 0;
                // 330 seconds is five and a half minutes, which the message shows as 5 minutes.
                game.server.data.users[0].restUntil = now.AddSeconds(330);
                Try("您需要再休息:5分", "stu10001", "abc123");
                // Asked again before the first message closes itself, the second stays its own time.
                game.Expect("您需要再休息:5分", "wait 6", "click btnLogin");
                game.Do("wait 3", "click btnLogin");
                // Three seconds after the second click, and six after the first, the message must
                // still be on screen.
                Assert.Contains("您需要再休息:5分", game.Do("wait 3"));
                // MinValue puts the rest time in the past, so the QR and fingerprint tries that
                // follow are not refused for rest.
                game.server.data.users[0].restUntil = DateTime.MinValue;
                // A code that matches no pupil is refused, as is the unmatched fingerprint below.
                game.Expect("无效的二维码", "click btnQrcode", "scan NOT-A-CODE");
                game.Do("click ConfirmButton");
                game.Expect("指纹匹配失败", "click btnFinger", "finger FP-0000");
            }
        }

        [Fact]
        public void InitialsListThePupilsAndChoosingOneLogsIn()
        {
            using (Game game = new Game())
            {
                game.Start();
                game.Until("btnLogin");
                // Letters typed into the account field are taken as a pupil's initials. The list
                // can hold pupils from different classes, and shows class, name and the account
                // cut to its first two characters plus asterisks.
                string list = game.Do("type inputStudentID zxm", "type inputPassword abc123", "click btnLogin", "wait 1");
                Assert.Contains("label \"三年级2班 张小明 st******\"", list);
                Assert.Contains("label \"三年级3班 赵小梅 st******\"", list);
                // #2 picks the second entry of the list, so that pupil's main screen opens.
                game.Do("click prefabName(Clone)#2");
                Assert.Contains("labelName: label \"赵小梅\"", game.Until("labelName"));
            }
        }

        [Fact]
        public void AScannedQrCodeLogsIn()
        {
            using (Game game = new Game())
            {
                game.Start();
                game.Until("btnLogin");
                game.Do("click btnQrcode", "scan QR-1001-7f3a");
                Assert.Contains("labelName: label \"张小明\"", game.Until("labelName"));
            }
        }

        [Fact]
        public void AFingerOnTheReaderLogsInAndAFailedReadSaysWhy()
        {
            using (Game game = new Game())
            {
                game.Start();
                game.Until("btnLogin");
                // A read of -1 is a failed capture, and the text after the bar appears as the
                // reason in the message; a good read afterwards still logs in.
                game.Expect("指纹采集失败：手指移开", "click btnFinger", "finger -1|手指移开");
                game.Do("click ConfirmButton", "click btnFinger", "finger FP-1002");
                Assert.Contains("labelName: label \"赵小梅\"", game.Until("labelName"));
            }
        }

        [Fact]
        public void AFaceLogsInItsPupilOrListsTheOnesItMatches()
        {
            using (Game game = new Game())
            {
                game.Start();
                game.Until("btnLogin");
                // A face matching two pupils gives a list instead of logging in. Picking one asks
                // for a password, and confirming leaves that pupil's account in the account field.
                string list = game.Do("click btnFace", "scan 双胞胎", "wait 1");
                Assert.Contains("label \"三年级2班 李大壮\"", list);
                Assert.Contains("label \"三年级2班 李小壮\"", list);
                Assert.Contains("人脸识别成功，请输入密码", game.Do("click prefabName(Clone)#2"));
                Assert.Contains("input \"stu10005\"", game.Do("click ConfirmButton"));
                game.Do("click btnFace", "scan 赵小梅");
                Assert.Contains("labelName: label \"赵小梅\"", game.Until("labelName"));
            }
        }

        [Fact]
        public void ATouristCountsDownAndIsLoggedOutWithTheParentCode()
        {
            using (Game game = new Game())
            {
                // The tourist time is cut to 4 before Start, so the countdown ends within the
                // test.
                game.server.data.config["touristTime"] = "4";
                game.Start("02:00:00:00:00:02");
                game.Until("btnExperience");
                game.Do("click btnExperience");
                string main = game.Until("countDownTime/Time");
                Assert.Contains("温馨提示", main);
                // When the countdown ends, the tips window shows its texture, the parent code,
                // with the login screen back behind it.
                string tips = game.Until("欢乐的时间总是短暂的！");
                Assert.Contains("TipsWindow/Register/Texture: texture", tips);
                Assert.Contains("btnLogin", tips);
            }
        }

        [Fact]
        public void APrivateDeviceLogsInByItselfWithTheSavedAccount()
        {
            using (Game game = new Game())
            {
                game.Start(Private);
                game.Login("stu10001", "abc123");
                game.Until("labelName");
                game.Quit();
                // Started again on the same device with no Login call, the saved account goes
                // straight to the main screen.
                game.Start(Private);
                Assert.Contains("labelName: label \"张小明\"", game.Until("labelName"));
            }
        }

        [Fact]
        public void TheLoginConfigBagAndRedPointsLandAfterLogin()
        {
            using (Game game = new Game())
            {
                game.Start();
                game.Login("stu10001", "abc123");
                string main = game.Until("labelName");
                // After login the notice button gets a red point and the reading task does not,
                // and the bag holds the clothing from the login data.
                Assert.Contains("btnNotice/RedPoint", main);
                Assert.DoesNotContain("btnReadTask/RedPoint", main);
                string bag = game.Do("click btnBag", "wait 1");
                Assert.Contains("sprite \"cloth13\"", bag);
            }
        }

        [Fact]
        public void LoggingOutReturnsToTheLoginScreenAndDropsTheAccountOnASchoolDevice()
        {
            using (Game game = new Game())
            {
                game.Start();
                game.Login("stu10001", "abc123");
                game.Until("labelName");
                // On the default device, logging out and confirming clears both fields.
                game.Do("click btnSetting", "click btnLogout");
                game.Do("click ConfirmButton");
                string login = game.Until("btnLogin");
                Assert.Contains("inputStudentID: input \"\"", login);
                Assert.Contains("inputPassword: input \"\"", login);
            }
        }

        [Fact]
        public void MaintenanceCodesInThePasswordField()
        {
            using (Game game = new Game())
            {
                game.Start(Private);
                game.Until("btnLogin");
                // With this maintenance password the account field carries a school number, and
                // the device's address is registered with school 3, which the server's device list
                // then holds.
                game.Expect("成功注册机器码: " + Private, "type inputStudentID 3", "type inputPassword hbtest2016", "click btnLogin");
                Assert.Contains(game.server.data.devices, d => d.mac == Private && d.school == 3);
                game.Do("click ConfirmButton");
                // The debug code shows a test-version banner, and the release code takes it away
                // again.
                game.Expect("测试版本测试版本", "wait 1", "type inputPassword sxlmdebug", "click btnLogin");
                Assert.DoesNotContain("测试版本测试版本", game.Do("wait 1", "type inputPassword sxlmrelease", "click btnLogin", "wait 1"));
                // This code makes the device call KillLauncher, which shows in the log.
                game.Do("type inputPassword sxlmkilllauncher", "click btnLogin", "wait 1");
                Assert.Contains("device: KillLauncher()", game.Log());
                game.Do("type inputPassword sxlmsendlog", "click btnLogin");
                // The log upload is not immediate, so up to 20 one-second waits are spent watching
                // for the POST; if it never comes, the assertion after the loop fails.
                for (int i = 0; i < 20 && !game.Log().Contains("POST /log "); i++)
                    game.Do("wait 1");
                Assert.Contains("POST /log ", game.Log());
                // The last code opens the PvP main window directly.
                game.Expect("PvpMainPanel/Window", "wait 1", "type inputPassword sxlmpvp", "click btnLogin");
            }
        }
    }
}
