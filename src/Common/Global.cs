/*
 * Static state shared by the whole game: player, game, room and match data, the current state and
 * panel, device and school flags, and server addresses. It also holds helpers for Chinese number
 * and class labels, time strings, head and title display, book paths and filling NGUI grids.
 * logOut tears this state down in a fixed order and hands control back to the login panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BookMsg;

namespace BookGame
{
    /// <summary>
    /// 全局数据与公用方法
    /// </summary>
    public static class Global
    {
        public static UserData userData = new UserData();
        public static GameData gameData = new GameData();
        public static RoomData roomData = new RoomData();
        public static MatchData matchData = new MatchData();

        public static GameState gameState = GameState.None;
        public static GameObject curPanel;

        public static int schoolID;
        public static int schoolType;
        public static string mac = string.Empty;
        public static string imei = string.Empty;
        public static bool hasFinger;
        public static int specialflag;
        public static bool release = true;
        public static int verCode = 1;

        // 服务器地址：启动时由设置给出，缺省指向本机
        public static string tcpServer = "127.0.0.1:9000";
        public static string fileUrl = "http://127.0.0.1:9001/";
        public static string bookUrl = "http://127.0.0.1:9001/";
        public static string xluaUrl = "http://127.0.0.1:9001/";
        public static string assetDomain = "http://127.0.0.1:9001/AssetBundles/";
        public static string faceUrl = "http://127.0.0.1:9001/face";

        // 改版界面的学校
        public static List<int> chgPanelSchList = new List<int>();

        /// <summary>
        /// Holds the server time minus the seconds the app had been running when it was set.
        /// </summary>
        static DateTime serverStart = DateTime.Now;

        /// <summary>
        /// 服务器时间：登录时写入的是服务器时间减去本机运行秒数，读出的是服务器的当前时间
        /// </summary>
        public static DateTime serverTime
        {
            // Example: if the server says 10:00:00 when realtimeSinceStartup is 30, callers set
            // 09:59:30, and a read 5 seconds later gives 10:00:05. The setter stores the value as
            // given, so the subtraction is up to the caller.
            get { return serverStart.AddSeconds(Time.realtimeSinceStartup); }
            set { serverStart = value; }
        }

        /// <summary>
        /// 学校的设备（按机器码注册到学校）
        /// </summary>
        public static bool isSchoolDevice()
        {
            // Any positive schoolID counts as a school device; 0 or a negative id makes
            // isPrivateDevice return true.
            return schoolID > 0;
        }

        /// <summary>
        /// 个人设备
        /// </summary>
        public static bool isPrivateDevice()
        {
            return !isSchoolDevice();
        }

        /// <summary>
        /// 低年级（一至三年级）
        /// </summary>
        public static bool isLowerGrade()
        {
            // A gradeNo of 0 also counts as a lower grade.
            return userData.gradeNo <= 3;
        }

        public static void setRelease(bool bRelease)
        {
            release = bRelease;
        }

        /// <summary>
        /// 特殊学校使用改版界面
        /// </summary>
        public static void setSpecialSchool()
        {
            // Adds the current school only when specialflag is 1, and never adds the same school
            // twice.
            if (specialflag == 1 && !chgPanelSchList.Contains(schoolID))
            {
                chgPanelSchList.Add(schoolID);
            }
        }

        /// <summary>
        /// 关闭当前界面
        /// </summary>
        public static void hidePanels()
        {
            if (curPanel != null)
            {
                // curPanel is cleared after the message, so a second call does nothing.
                curPanel.SendMessage("showPanel", false);
                curPanel = null;
            }
        }

        /// <summary>
        /// 退出登录，回到登录界面
        /// </summary>
        public static void logOut()
        {
            // The connection is dropped first. Then the other managers are cleared, and after that
            // the player data is replaced with a fresh UserData, while roomData is cleared in
            // place rather than replaced.
            GameManager.instance.disconnectServer();
            BlackPanel.instance.clear();
            AntiAddiction.instance.clear();
            ExamPanel.instance.stopQueryExam();
            hidePanels();
            userData = new UserData();
            roomData.clear();
            LoginPanel.instance.logout();
        }

        static readonly string[] digits = { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九" };

        /// <summary>
        /// 中文数字：1 为“一”，10 为“十”，21 为“二十一”
        /// </summary>
        public static string getNumber(int num)
        {
            // Expects a non-negative num. 7 gives 七, and 10 gives 十 because a leading 1 is
            // dropped. 20 gives 二十 and 21 gives 二十一. Values of 100 and above come back as Arabic
            // digits.
            if (num < 10)
                return digits[num];
            if (num < 100)
                return (num / 10 == 1 ? string.Empty : digits[num / 10]) + "十" + (num % 10 == 0 ? string.Empty : digits[num % 10]);
            return num.ToString();
        }

        public static string getGrade(int gradeNo)
        {
            return getNumber(gradeNo) + "年级";
        }

        public static string getClass(int gradeNo, int classNo)
        {
            // The grade is in Chinese numerals and the class in Arabic digits, so getClass(3, 2)
            // gives 三年级2班.
            return getGrade(gradeNo) + classNo + "班";
        }

        public static void setClass(UILabel label)
        {
            setClass(label, userData.gradeNo, userData.classNo);
        }

        public static void setClass(UILabel label, int gradeNo, int classNo)
        {
            label.text = getClass(gradeNo, classNo);
        }

        public static void setHead(UISprite sprite)
        {
            setHead(sprite, (uint)userData.cloth, userData.sex);
        }

        /// <summary>
        /// 头像：按性别与服装
        /// </summary>
        public static void setHead(UISprite sprite, uint cloth, int sex)
        {
            // Sex 1 with cloth 3 gives the sprite name head_1_3.
            sprite.spriteName = "head_" + sex + "_" + cloth;
        }

        /// <summary>
        /// 称号：按星数
        /// </summary>
        public static void setTitle(UILabel label, int star)
        {
            TitleData title = DataManager.instance.getTitleData(star);
            // When no title data matches the star count, the label is left empty.
            label.text = title == null ? string.Empty : title.name;
        }

        /// <summary>
        /// 提示文字：取服务器该类文案中的一条，没有则取登录时的提示
        /// </summary>
        public static void setTips(UILabel label, int type = 0)
        {
            // Picks one matching entry at random, since Range with ints excludes its upper bound.
            // When no entry has that type, the login tips are shown instead.
            List<Copywriting> list = userData.listCopywriting.FindAll(c => c.copywritingType == type);
            if (list.Count > 0)
                label.text = list[UnityEngine.Random.Range(0, list.Count)].copywriting;
            else
                label.text = userData.tips;
        }

        /// <summary>
        /// 分:秒
        /// </summary>
        public static string formatTime(int seconds)
        {
            if (seconds < 0)
                seconds = 0;
            // 125 gives 02:05. Negative values show 00:00, and 6000 seconds or more give
            // three-digit minutes.
            return string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
        }

        /// <summary>
        /// 时长文字，如“1小时2分3秒”
        /// </summary>
        public static string getTimeStr(int seconds)
        {
            string str = string.Empty;
            // 3723 gives 1小时2分3秒, 3600 gives 1小时0分0秒, and 45 gives 45秒.
            if (seconds >= 3600)
                str += seconds / 3600 + "小时";
            if (seconds >= 60)
                str += seconds % 3600 / 60 + "分";
            return str + seconds % 60 + "秒";
        }

        /// <summary>
        /// 书的本地目录
        /// </summary>
        public static string getBookPath(int bookID)
        {
            return Application.persistentDataPath + "/book/" + bookID + "/";
        }

        /// <summary>
        /// 让 grid 下至少有 count 个子项：复用已有的，不够时从 prefab 添加；多出的隐藏
        /// </summary>
        public static List<Transform> dynAddChild(UIGrid grid, int count, GameObject prefab)
        {
            List<Transform> list = grid.GetChildList();
            // Existing children are reused, and new ones are added from prefab only until the list
            // reaches count.
            while (list.Count < count)
            {
                list.Add(NGUITools.AddChild(grid.gameObject, prefab).transform);
            }
            for (int i = 0; i < list.Count; i++)
            {
                // Extra children are hidden, not destroyed, and they stay in the returned list.
                // Callers should use only the first count entries.
                list[i].gameObject.SetActive(i < count);
            }
            return list;
        }
    }
}
