/*
 * Checks the main screen after login and the screens it opens: each menu button, a school's
 * special flag, and settings for volume, password, fingerprint, face and the parent QR code. It
 * also covers the pupil card, the bag, and the rules that log a pupil out for idling or rest. Most
 * tests start from LoggedIn; those that must see the login screen or the first dialog build their
 * own Game. Server data and config are changed through the prepare callback or directly during a
 * test, and results are read from the screen text and the log.
 */
using System;
using System.IO;
using Xunit;

namespace BookGame.Tests
{
    /// <summary>The main screen and what it opens: settings, the pupil card, the bag, the rest rules.</summary>
    public class MainTests
    {
        /// <summary>
        /// Reaches the main screen with the given account and closes the first dialog there with
        /// CancelButton, where the fingerprint test confirms it instead; prepare is handed to
        /// AtMainScreen to change the server's data.
        /// </summary>
        static Game LoggedIn(string account = "stu10001", string password = "abc123", Action<Game> prepare = null)
        {
            Game game = Game.AtMainScreen(account, prepare: prepare, password: password);
            game.Do("click CancelButton");
            return game;
        }

        [Fact]
        public void TheMainScreenShowsThePupilAndEachButtonReachesItsScreen()
        {
            using (Game game = LoggedIn())
            {
                // Do with no steps just returns the current screen.
                string main = game.Do();
                Assert.Contains("labelName: label \"张小明\"", main);
                Assert.Contains("labelTitle: label \"阅读能手\"", main);
                Assert.Contains("labelStar: label \"12\"", main);
                Assert.Contains("Child(Clone)/Character/男初始套装(Clone): character", main);
                // Each row holds the button to press, text showing its screen has opened, and the
                // button that goes back; the notice row waits for a notice title rather than a
                // window name.
                string[][] buttons =
                {
                    new[] { "btnReadExam", "BooksPanel/Window", "BooksPanel/Window/btnBack" },
                    new[] { "btnBag", "BagPanel/Window", "BagPanel/Window/btnBack" },
                    new[] { "btnMall", "MallPanel/Window", "MallPanel/Window/btnBack" },
                    new[] { "btnRank", "RankPanel/Window", "RankPanel/Window/btnBack" },
                    new[] { "btnPvp", "PvpMainPanel/Window", "PvpMainPanel/Window/btnBack" },
                    new[] { "btnReadTask", "ReadTaskPanel/Window", "ReadTaskPanel/Window/btnBack" },
                    new[] { "btnReadBank", "ReadBankPanel/Window", "ReadBankPanel/Window/btnClose" },
                    new[] { "btnNotice", "本周读书会", "NoticePanel/Window/btnClose" },
                    new[] { "btnAccount", "UsrInfoPanel/Window", "UsrInfoPanel/Window/btnBack" },
                    new[] { "btnExamine", "ExamPanel/Window", "ExamPanel/Window/btnBack" },
                    new[] { "btnSchoolPK", "SchoolPKHallPanel/Window", "SchoolPKHallPanel/Window/BackButton" },
                };
                // After going back and a second's wait, the bag button must be on screen again, so
                // the main window has returned before the next row.
                foreach (string[] b in buttons)
                {
                    game.Do("click MainPanel/Window/" + b[0]);
                    game.Until(b[1]);
                    game.Do("click " + b[2], "wait 1");
                    Assert.Contains("MainPanel/Window/btnBag", game.Do());
                }
            }
        }

        [Fact]
        public void ASchoolFlaggedInTheDataGetsItsChangedScreens()
        {
            using (Game game = new Game())
            {
                // The flag is set before Start, so the first login screen already lacks the QR,
                // fingerprint and face buttons; after login, reading bank and reading task show a
                // coming-soon message.
                game.server.data.schools[0].specialFlag = 1;
                game.Start();
                string login = game.Until("btnLogin");
                Assert.DoesNotContain("btnQrcode", login);
                Assert.DoesNotContain("btnFinger", login);
                Assert.DoesNotContain("btnFace", login);
                game.Login("stu10001", "abc123");
                game.Until("labelName");
                Assert.Contains("该功能近期上线，敬请期待", game.Do("click btnReadBank"));
                game.Do("click ConfirmButton");
                Assert.Contains("该功能近期上线，敬请期待", game.Do("click btnReadTask"));
            }
        }

        [Fact]
        public void SettingsSaveTheVolumeAndChangeThePasswordWithItsChecks()
        {
            using (Game game = LoggedIn())
            {
                // Saving 0.3 shows as 0.30 on the slider and is written as volumeSound, a tab and
                // 0.3 into playerprefs.txt under the player's persistent folder.
                game.Do("click btnSetting", "type sliderSound 0.3", "click windowSound/SaveButton");
                Assert.Contains("sliderSound: slider 0.30", game.Do("click btnSetting"));
                Assert.Contains("volumeSound\t0.3", File.ReadAllText(Path.Combine(game.playerData, "persistent", "playerprefs.txt")));
                game.Do("click btnModifyPwd");
                // Fills the three password fields and saves, then returns the confirm window's
                // text and closes it.
                string Change(string old, string new1, string new2)
                {
                    string shown = game.Expect("ConfirmPanel/Window/Title", "type inputOldPwd " + old, "type inputNewPwd1 " + new1, "type inputNewPwd2 " + new2, "click btnSavePwd");
                    game.Do("click ConfirmButton");
                    return shown;
                }
                // The checks go in order: empty old, empty new, empty repeat, mismatch, fewer than
                // 6 characters (xyz78 has 5), a character that is not a digit or letter, then a
                // wrong old password.
                Assert.Contains("请输入旧密码", Change("", "xyz789", "xyz789"));
                Assert.Contains("请输入新密码", Change("abc123", "", "xyz789"));
                Assert.Contains("请确认新密码", Change("abc123", "xyz789", ""));
                Assert.Contains("两次密码输入不一致", Change("abc123", "xyz789", "xyz788"));
                Assert.Contains("密码不能小于6位", Change("abc123", "xyz78", "xyz78"));
                Assert.Contains("密码只能由数字和字母组成", Change("abc123", "xyz-789", "xyz-789"));
                Assert.Contains("密码修改失败", Change("wrong1", "xyz789", "xyz789"));
                // Settings and the password window are opened again before the successful change.
                game.Do("click btnSetting", "click btnModifyPwd");
                Assert.Contains("密码修改成功", Change("abc123", "xyz789", "xyz789"));
                // Restarting and logging in with the new password shows the change reached the
                // server's data.
                game.Quit();
                game.Start();
                game.Login("stu10001", "xyz789");
                Assert.Contains("labelName: label \"张小明\"", game.Until("labelName"));
            }
        }

        [Fact]
        public void AFingerRegisteredFromTheMainScreenLogsInNextTime()
        {
            using (Game game = new Game())
            {
                game.Start();
                game.Login("stu10001", "abc123");
                // A pupil with no fingerprint is prompted right after login; confirming starts a
                // capture, and a read of -1 fails with its reason shown.
                Assert.Contains("你还没有录过指纹", game.Until("labelName"));
                game.Expect("指纹采集失败：太轻", "click ConfirmButton", "wait 1", "finger -1|太轻");
                // The capture is run again from settings and saved; the read taken then is kept
                // for this pupil, so after logging out the same read logs in.
                game.Do("click ConfirmButton", "click btnSetting", "click btnFingerSet", "click windowFingerSet/SaveButton", "wait 1");
                game.Expect("指纹采集成功", "finger FP-NEW-1001");
                game.Do("click ConfirmButton", "click btnSetting", "click btnLogout", "click ConfirmButton", "wait 1");
                game.Until("btnLogin");
                game.Do("click btnFinger", "finger FP-NEW-1001");
                Assert.Contains("labelName: label \"张小明\"", game.Until("labelName"));
            }
        }

        [Fact]
        public void TheParentQrCodeIsDrawnAndAFaceRegisteredLogsIn()
        {
            using (Game game = LoggedIn())
            {
                // The QR window's texture reports its width and height as digits.
                Assert.Matches("windowQRCode/textureQRCode: texture [0-9]+x[0-9]+", game.Do("click btnSetting", "click btnQRCode"));
                game.Do("click btnSetting", "click btnFace");
                // A face scanned from settings is saved; after logging out, scanning the same face
                // logs the pupil in.
                game.Expect("识别图像成功", "scan 张小明的脸");
                game.Do("click ConfirmButton", "click btnSetting", "click btnLogout", "click ConfirmButton", "wait 1");
                game.Until("btnLogin");
                game.Do("click btnFace", "scan 张小明的脸");
                Assert.Contains("labelName: label \"张小明\"", game.Until("labelName"));
            }
        }

        [Fact]
        public void ThePupilCardShowsThePupilFromTheMainScreenAndTheRanks()
        {
            using (Game game = LoggedIn())
            {
                // The card shows the name, class and title seen on the main screen, and going back
                // removes its labels.
                string card = game.Do("click btnAccount", "wait 1");
                Assert.Contains("UsrInfoPanel/Window/labelName: label \"张小明\"", card);
                Assert.Contains("labelGrade: label \"三年级2班\"", card);
                Assert.Contains("labelTitle: label \"阅读能手\"", card);
                Assert.DoesNotContain("UsrInfoPanel/Window/labelName", game.Do("click UsrInfoPanel/Window/btnBack"));
                game.Do("click btnRank", "wait 1");
                // Clicking the first rank entry opens the card of the pupil in that place.
                game.Expect("UsrInfoPanel/Window/labelName: label \"李大壮\"", "click prefabRank(Clone)#1");
            }
        }

        [Fact]
        public void TheBagLoadsOnceAndEquipsClothesAndPets()
        {
            using (Game game = LoggedIn("stu10003"))
            {
                // Items are added to this pupil's server bag after login but before the bag is
                // opened, and they still show. The two clothes fill cells 0 and 1, while the third
                // item is found under the pet tab.
                game.server.data.users.Find(u => u.id == 1003).bag.AddRange(new[] { new uint[] { 13, 1 }, new uint[] { 15, 0 }, new uint[] { 9, 1 } });
                string bag = game.Do("click btnBag", "wait 1");
                Assert.Contains("bagCell0/Icon: sprite \"cloth13\"", bag);
                Assert.Contains("bagCell1/Icon: sprite \"cloth15\"", bag);
                // Pressing use with no cell chosen asks for a piece of clothing.
                Assert.Contains("请选择服装", game.Do("click btnUse"));
                game.Do("click ConfirmButton", "click bagCell0", "click btnUse", "wait 1");
                Assert.Contains("Character/男魔法师套装(Clone)", game.Do());
                // The second clothing cannot be put on and shows a failure message; the pet in
                // cell 0 of the pet tab can.
                game.Expect("装备衣服失败", "click bagCell1", "click btnUse");
                game.Do("click ConfirmButton", "click togglePet", "click bagCell0", "click btnUse", "wait 1");
                Assert.Contains("哈士奇(Clone)", game.Do());
            }
        }

        [Fact]
        public void RestRulesLogOutTheIdleAndRestThosePlayingTooLong()
        {
            // Four separate Games check four rules; here an idle limit of 4 logs the pupil out
            // after a short wait and shows the idle message on the login screen.
            using (Game game = LoggedIn(prepare: g => { g.server.data.config["noPlayTime1"] = "4"; }))
            {
                game.Do("wait 2");
                Assert.Contains("由于您长时间未操作，系统已自动退出。", game.Until("由于您长时间未操作"));
                Assert.Contains("btnLogin", game.Do());
            }
            // With 3 of play and 30 of rest, the health message names those numbers; logging out
            // and in again during the rest shows the rest still to go.
            using (Game game = LoggedIn(prepare: g => { g.server.data.config["playTime"] = "3"; g.server.data.config["restTime"] = "30"; }))
            {
                Assert.Contains("您今日使用已经超过3秒,根据健康规则,您需要下线30秒后", game.Until("健康系统"));
                game.Expect("您需要再休息:", "click ConfirmButton");
                game.Do("click btnSetting", "click btnLogout", "click ConfirmButton", "wait 1");
                game.Login("stu10001", "abc123");
                Assert.Contains("【健康规则】", game.Until("您需要再休息:"));
            }
            // A daily limit of 3 shows the over-time message, and confirming it returns to login.
            using (Game game = LoggedIn(prepare: g => { g.server.data.config["timeLimitInDay"] = "3"; }))
            {
                game.Until("今天累计在线时间已经超过");
                game.Do("click ConfirmButton");
                Assert.Contains("btnLogin", game.Until("btnLogin"));
            }
            using (Game game = LoggedIn())
            {
                DateTime now = DateTime.Now;
                // A school window from now to an hour later: at 14:20 it is 1420 to 1520. The
                // logged-in pupil is sent back to the login screen within 60, with the school's
                // rest message in the log.
                game.server.data.schools[0].noPlayFrom = (ushort)(now.Hour * 100 + now.Minute);
                game.server.data.schools[0].noPlayTo = (ushort)(now.AddHours(1).Hour * 100 + now.Minute);
                game.Until("btnLogin", 60);
                Assert.Contains("学校设置休息时段~", game.Log());
            }
        }
    }
}
