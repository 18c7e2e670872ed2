/*
 * Displays an interscholastic match result window, with one show overload per message kind: a
 * pass-stage result, a championship result and an end-of-event notice. Each overload first opens
 * the window, which resets its background. It then picks one of three titles from type (0, 1 or 2,
 * the same values as TipType) and shows one content group among Pass, Champion and Over before
 * filling that group's labels. The confirm button, wired in Start, and hide both close the window
 * through open(false).
 */
using System;
using UnityEngine;

namespace BookGame
{
    public class ConfirmPanelInter : MonoBehaviour
    {
        public static ConfirmPanelInter instance;

        GameObject window;
        UITexture bg;
        GameObject goSuccessTitle;
        GameObject goFailTitle;
        GameObject goResultTitle;
        GameObject goPass;
        UILabel labelPassSchoolName;
        UILabel labelPassScore;
        UILabel labelPassPass;
        UILabel labelPassRank;
        GameObject goChampion;
        UILabel labelChampionSchoolName;
        UILabel labelChampionScore;
        UILabel labelChampionPass;
        UILabel labelChampionMatchName;
        GameObject goOver;
        UILabel labelOverSchoolName;
        UILabel labelOverMatchName;
        UILabel labelOverGrade;
        GameObject btnConfirm;
        GameObject btnCancel;

        System.Action onConfirm;
        System.Action onCancel;

        bool uncover;  //稳定提示，消息无法完成时一直提示文件，只有完成之后才消除

        /// <summary>
        /// These values match the int type argument of the show overloads, which compare it both
        /// with raw numbers and with casts of these members.
        /// </summary>
        public enum TipType
        {
            Success,
            Fail,
            Result,
        }

        void Awake()
        {
            instance = this;
            window = transform.Find("Window").gameObject;
            bg = window.transform.Find("Bg").GetComponent<UITexture>();
            goSuccessTitle = window.transform.Find("Title/Success").gameObject;
            goFailTitle = window.transform.Find("Title/Fail").gameObject;
            goResultTitle = window.transform.Find("Title/Result").gameObject;
            goPass = window.transform.Find("Pass").gameObject;
            labelPassSchoolName = goPass.transform.Find("SchoolName").GetComponent<UILabel>();
            labelPassScore = goPass.transform.Find("Score").GetComponent<UILabel>();
            labelPassPass = goPass.transform.Find("Pass").GetComponent<UILabel>();
            labelPassRank = goPass.transform.Find("Rank").GetComponent<UILabel>();
            goChampion = window.transform.Find("Champion").gameObject;
            labelChampionSchoolName = goChampion.transform.Find("SchoolName").GetComponent<UILabel>();
            labelChampionScore = goChampion.transform.Find("Score").GetComponent<UILabel>();
            labelChampionPass = goChampion.transform.Find("Pass").GetComponent<UILabel>();
            labelChampionMatchName = goChampion.transform.Find("MatchName").GetComponent<UILabel>();
            goOver = window.transform.Find("Over").gameObject;
            labelOverSchoolName = goOver.transform.Find("SchoolName").GetComponent<UILabel>();
            labelOverMatchName = goOver.transform.Find("MatchName").GetComponent<UILabel>();
            // Grade is found under SchoolName, so it is a child of that label and not of Over.
            labelOverGrade = goOver.transform.Find("SchoolName/Grade").GetComponent<UILabel>();
            btnConfirm = window.transform.Find("ConfirmButton").gameObject;
            btnCancel = window.transform.Find("CancelButton").gameObject;
        }

        void Start()
        {
            // Assigning onClick replaces any handler already set on this button's listener.
            UIEventListener.Get(btnConfirm).onClick = (go) =>
            {
                clkConfirm();
            };
        }

        public void show(BookMsg.OnInterscholasticPass msg, int type)
        {
            open(true);
            goSuccessTitle.SetActive(type == 0);
            goFailTitle.SetActive(type == 1);
            goResultTitle.SetActive(type == 2);
            goOver.SetActive(false);
            string str1 = string.Empty;
            string str2 = string.Empty;
            // Stage 0 chooses between a score layout and a rank layout; any other stage always
            // uses the score layout with the advance text and no rank.
            if (msg.stage == 0)
            {
                goPass.SetActive(true);
                goChampion.SetActive(false);
                bool bShowText = true;
                // If both ranks are zero, the score and opponent labels are shown. If either rank
                // is non-zero, the advance and rank labels are shown instead.
                if (msg.passRank == 0 && msg.failRank == 0 && msg.stage == 0)
                {
                    bShowText = false;
                }
                labelPassPass.gameObject.SetActive(bShowText);
                labelPassRank.gameObject.SetActive(bShowText);
                labelPassScore.gameObject.SetActive(!bShowText);
                labelPassSchoolName.gameObject.SetActive(!bShowText);
                if (!bShowText)
                {
                    str1 = msg.passSchoolName;
                    str2 = msg.failSchoolName;
                    // The score reads from the viewer's side: passScore comes first only for type
                    // 0. For example, passScore 5 and failScore 3 show 5:3 for type 0 and 3:5 for
                    // type 1 or 2.
                    labelPassScore.text = (type == (int)TipType.Success) ?
                        msg.passScore.ToString() + ":" + msg.failScore.ToString() :
                        msg.failScore.ToString() + ":" + msg.passScore.ToString();
                    // A winner sees the losing school after 战胜; any other type sees the winning
                    // school after 不敌.
                    labelPassSchoolName.text = (type == (int)TipType.Success) ? "战胜 " + str2 : "不敌 " + str1;
                }
                else
                {
                    // The rank uses passRank for type 0 and failRank otherwise, with 位 appended;
                    // for example, failRank 4 with type 1 shows 4位.
                    labelPassRank.text = (type == (int)TipType.Success) ? msg.passRank + "位" : msg.failRank + "位";
                    labelPassPass.text = (type == (int)TipType.Success) ? "晋级下一轮" : "未能晋级下一轮";
                }
            }
            else
            {
                goPass.SetActive(true);
                goChampion.SetActive(false);
                labelPassScore.gameObject.SetActive(true);
                labelPassPass.gameObject.SetActive(true);
                // Outside stage 0 the rank label is always hidden, and the score, opponent and
                // advance labels are all shown.
                labelPassRank.gameObject.SetActive(false);
                labelPassSchoolName.gameObject.SetActive(true);
                str1 = msg.passSchoolName;
                str2 = msg.failSchoolName;
                labelPassScore.text = (type == (int)TipType.Success) ?
                    msg.passScore.ToString() + ":" + msg.failScore.ToString() :
                    msg.failScore.ToString() + ":" + msg.passScore.ToString();
                labelPassSchoolName.text = (type == (int)TipType.Success) ? "战胜 " + str2 : "不敌 " + str1;
                labelPassPass.text = (type == (int)TipType.Success) ? "晋级下一轮" : "未能晋级下一轮";
            }
        }

        public void show(BookMsg.OnInterscholasticChampion msg, int type)
        {
            open(true);
            goSuccessTitle.SetActive(type == 0);
            goFailTitle.SetActive(type == 1);
            goResultTitle.SetActive(type == 2);
            goOver.SetActive(false);
            goPass.SetActive(false);
            goChampion.SetActive(true);
            // The champion's score comes first only for type 0, in the same order as the pass
            // result.
            labelChampionScore.text = (type == (int)TipType.Success) ?
                    msg.championScore.ToString() + ":" + msg.secondScore.ToString() :
                    msg.secondScore.ToString() + ":" + msg.championScore.ToString();
            labelChampionSchoolName.text = (type == (int)TipType.Success) ? "战胜 " + msg.secondName : "不敌 " + msg.championName;
            labelChampionMatchName.text = "获得" + msg.matchName;
            // The grade text from Global.getGrade is followed by 冠军 for type 0 and by 亚军 for any
            // other type, including 2.
            labelChampionPass.text = Global.getGrade(msg.gradeNo) + ((type == (int)TipType.Success) ? "冠军" : "亚军");
        }

        public void show(BookMsg.OnInterscholasticOver msg, int type)
        {
            open(true);
            goSuccessTitle.SetActive(type == 0);
            goFailTitle.SetActive(type == 1);
            goResultTitle.SetActive(type == 2);
            goOver.SetActive(true);
            goPass.SetActive(false);
            goChampion.SetActive(false);
            // Apart from the title, nothing in the Over group depends on type: it shows the
            // champion's name, the match name and the grade heading.
            labelOverSchoolName.text = msg.championName;
            labelOverMatchName.text = msg.matchName + "  圆满结束";
            labelOverGrade.text = Global.getGrade(msg.gradeNo) + "冠军：";


        }

        /// <summary>
        /// Every show overload and both close paths go through here. The background is reassigned
        /// from BgManager.instance on each opening, so BgManager must exist before any show call.
        /// </summary>
        void open(bool bshow)
        {
            window.SetActive(bshow);
            if (bshow)
            {
                bg.mainTexture = BgManager.instance.texPvp;
            }
        }

        void clkConfirm()
        {
            open(false);
        }

        public void hide()
        {
            open(false);
        }
    }

}
