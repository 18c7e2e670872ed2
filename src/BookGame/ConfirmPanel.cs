/*
 * Drives one shared popup with four windows: general confirm, success, tips and match invitation.
 * `show` picks the general or success window, stores the confirm/cancel callbacks, lays out the
 * buttons and, if a delay is given, schedules `clkConfirm` through `Invoke`. The `uncover` flag
 * makes a dialog sticky: while it is set, only a show with `useUncover` or `hide(true)` can
 * replace or close it. Button handlers clear the flag, hide everything and then run the stored
 * callback. The invitation window counts down with `InvokeRepeating`, comparing `beginTime` with
 * `Global.serverTime`.
 */
using UnityEngine;
using System;
using System.Globalization;
using QRCode;

namespace BookGame
{
    public class ConfirmPanel : MonoBehaviour
    {
        public static ConfirmPanel instance;


        GameObject window;
        UILabel labelTitle;

        GameObject btnConfirm;
        GameObject btnCancel;

        GameObject succedWindow;
        UILabel labelSuccedTitle;

        GameObject btnSuccedConfirm;
        GameObject btnSuccedCancel;

        /// <summary>
        /// One callback pair is shared by all windows; each `show` or `showTips` overwrites it.
        /// </summary>
        Action onConfirm;
        Action onCancel;

        //提示框
        GameObject tipsWindow;
        UILabel labTipsTitle;
        GameObject objTips;
        UILabel labelTipsName;
        GameObject btnTipsCon;
        //注册
        GameObject objRegister;
        GameObject btnRegCon;
        UITexture textureQr;

        /// <summary>
        /// 对战邀请弹窗.
        /// </summary>
        GameObject invitationWindow;

        /// <summary>
        /// 倒计时文本.
        /// </summary>
        private UILabel labelCountdown;

        private UILabel labelMatchName;

        private UILabel labelInvitationText;

        private GameObject btnInvitationConfirm;

        private GameObject btnInvitationCancel;

        /// <summary>
        /// 邀请弹窗倒计时剩余时间.
        /// </summary>
        private double invitationCountdownTime;

        private BookMsg.OnInterscholasticPrepare interscholasticInfo;

        public bool isShow
        {
            // Covers only the general window, not the success, tips or invitation windows.
            get { return window.activeInHierarchy; }
        }

        void Awake()
        {
            instance = this;

            window = transform.Find("Window").gameObject;
            labelTitle = window.transform.Find("Title").GetComponent<UILabel>();
            btnConfirm = window.transform.Find("ConfirmButton").gameObject;
            btnCancel = window.transform.Find("CancelButton").gameObject;

            succedWindow = transform.Find("SuccessWindow").gameObject;
            labelSuccedTitle = succedWindow.transform.Find("Title").GetComponent<UILabel>();
            btnSuccedConfirm = succedWindow.transform.Find("ConfirmButton").gameObject;
            btnSuccedCancel = succedWindow.transform.Find("CancelButton").gameObject;

            tipsWindow = transform.Find("TipsWindow").gameObject;
            labTipsTitle = tipsWindow.transform.Find("Title").GetComponent<UILabel>();
            btnTipsCon = tipsWindow.transform.Find("ConfirmButton").gameObject;
            objTips = tipsWindow.transform.Find("Tips").gameObject;
            labelTipsName = objTips.transform.Find("Detail/Detail (2)").GetComponent<UILabel>();
            objRegister = tipsWindow.transform.Find("Register").gameObject;
            textureQr = objRegister.transform.Find("Texture").GetComponent<UITexture>();

            invitationWindow = transform.Find("InvitationWindow").gameObject;
            labelCountdown = invitationWindow.transform.Find("Countdown").GetComponent<UILabel>();
            labelMatchName = invitationWindow.transform.Find("MatchName").GetComponent<UILabel>();
            labelInvitationText = invitationWindow.transform.Find("MatchName/Text").GetComponent<UILabel>();
            btnInvitationConfirm = invitationWindow.transform.Find("ConfirmButton").gameObject;
            btnInvitationCancel = invitationWindow.transform.Find("CancelButton").gameObject;
        }

        void Start()
        {
            UIEventListener.Get(btnConfirm).onClick = go => { clkConfirm(); };
            UIEventListener.Get(btnCancel).onClick = go => { clkCancel(); };

            // Success-window confirm shares the general handler, so it runs whatever `onConfirm`
            // the last call stored.
            UIEventListener.Get(btnSuccedConfirm).onClick = go => { clkConfirm(); };

            UIEventListener.Get(btnTipsCon).onClick = go =>
            {
                clkConfirm();
            };

            UIEventListener.Get(btnInvitationConfirm).onClick = go => { clkInvitationConfirm(); };
            UIEventListener.Get(btnInvitationCancel).onClick = go => { clkInvitationCancel(); };

        }

        /// <summary>
        /// Sticky flag: set from `useUncover` by `show`, and cleared by every click handler and by
        /// any `hide` that runs.
        /// </summary>
        bool uncover = false;
        /// <summary>
        /// Passes `delay` by position. For example, `show("text", 0, 2f)` shows a dialog with no
        /// buttons that confirms itself after two seconds.
        /// </summary>
        public void show(string title, int btnCount, float delay)
        {
            show(title, btnCount, null, null, false, delay);
        }

        public void show(string title, int btnCount = 1, Action clkConfirm = null, Action clkCancel = null, bool useUncover = false, float delay = 0.0f, bool isSuccess = false)
        {
            if (!isSuccess)
            {
                // A general message is dropped while the success window is up, so it cannot cover
                // a success notice.
                if (succedWindow.gameObject.activeInHierarchy)
                {
                    return;
                }

                // A non-sticky message cannot replace a sticky one. A sticky message can replace
                // anything, and a non-sticky one can replace a non-sticky one.
                if (uncover && !useUncover)
                {
                    return;
                }

                uncover = useUncover;
                labelTitle.text = title;
                // A delayed confirm left by the dialog this one replaces must not fire on it.
                CancelInvoke("clkConfirm");

                onConfirm = clkConfirm;
                onCancel = clkCancel;

                window.SetActive(true);
                succedWindow.SetActive(false);
                tipsWindow.SetActive(false);

                // One button centres confirm at x=0; two move confirm to x=-200 beside cancel.
                // Other counts besides 0 leave the buttons as the previous dialog left them.
                if (btnCount == 1)
                {
                    btnConfirm.transform.localPosition = new Vector3(0, -240, 0);

                    btnConfirm.gameObject.SetActive(true);
                    btnCancel.gameObject.SetActive(false);
                }
                else if (btnCount == 2)
                {
                    btnConfirm.transform.localPosition = new Vector3(-200, -240, 0);

                    btnConfirm.gameObject.SetActive(true);
                    btnCancel.gameObject.SetActive(true);
                }
                else if (btnCount == 0)
                {
                    btnConfirm.gameObject.SetActive(false);
                    btnCancel.gameObject.SetActive(false);
                }
            }
            else
            {
                if (uncover && !useUncover)
                {
                    return;
                }

                uncover = useUncover;
                labelSuccedTitle.text = title;
                CancelInvoke("clkConfirm");

                onConfirm = clkConfirm;
                onCancel = clkCancel;

                window.SetActive(false);
                succedWindow.SetActive(true);
                tipsWindow.SetActive(false);

                if (btnCount == 1)
                {
                    btnSuccedConfirm.gameObject.SetActive(true);
                }
                else if (btnCount == 2)
                {
                    // Two buttons on the success window return at once: the window is visible, but
                    // confirm keeps its old state and no delayed confirm is scheduled.
                    return;
                }
                else if (btnCount == 0)
                {
                    btnSuccedConfirm.gameObject.SetActive(false);
                }
            }

            // A delayed close goes through `clkConfirm`, so it runs `onConfirm` exactly as a click
            // would.
            if (delay > 0)
                Invoke("clkConfirm", delay);
        }

        /// <summary>
        /// 答对题目显示
        /// </summary>
        /// <param name="title"></param>
        /// <param name="isSuccess"></param>
        /// <param name="delay"></param>
        public void show(string title, bool isSuccess, float delay=0)
        {
            show(title, 1, null, null, false, delay,isSuccess);
        }

        void clkConfirm()
        {
            uncover = false;
            // Hiding first lets the callback open a new dialog without it being closed straight
            // away.
            hide();

            if (onConfirm != null)
            {
                onConfirm();
            }
        }

        void clkCancel()
        {
            uncover = false;
            hide();

            if (onCancel != null)
            {
                onCancel();
            }
        }

        /// <summary>
        /// `force` bypasses the sticky flag. `CancelInvoke()` without a name stops all invokes on
        /// this component, including a pending delayed confirm and the invitation countdown. All
        /// four windows close.
        /// </summary>
        public void hide(bool force = false)
        {
            if (uncover && !force)
            {
                return;
            }
            uncover = false;

            CancelInvoke();

            window.SetActive(false);
            succedWindow.SetActive(false);
            tipsWindow.SetActive(false);

            invitationWindow.SetActive(false);
        }

        /// <summary>
        /// 显示文字提示框.
        /// </summary>
        /// <param name="title"></param>
        public void showTips(string title, int type, string qrstring = null, Action clkConfirm = null)
        {
            // Does not check or change the sticky flag and leaves `onCancel` as it was.
            CancelInvoke("clkConfirm");
            window.SetActive(false);
            succedWindow.SetActive(false);
            tipsWindow.SetActive(true);

            labTipsTitle.text = title;

            onConfirm = clkConfirm;

            if (type == 1)
            {
                objTips.SetActive(true);
                // When `tips` is empty, the label keeps whatever text it showed last.
                if (Global.userData.tips != string.Empty)
                {
                    labelTipsName.text = Global.userData.tips + "会员";
                }
                objRegister.SetActive(false);
            }
            else if (type == 2)
            {
                objTips.SetActive(false);
                objRegister.SetActive(true);
                // Type 2 draws `qrstring` as a QR code into the texture; with null, the previous
                // texture stays.
                if (qrstring != null)
                {
                    var encodeCtrl = new QRCodeEncodeController();
                    textureQr.mainTexture = encodeCtrl.ShowCode(qrstring);
                }
            }
        }

        /// <summary>
        /// 显示对战邀请弹窗.
        /// </summary>
        /// <param name="msg"></param>
        public void showInvitation(BookMsg.OnInterscholasticPrepare msg)
        {
            // Clears the sticky flag and hides everything first. Because `hide` cancels all
            // invokes, any earlier countdown has stopped before the `IsInvoking` check.
            clkInvitationCancel();

            interscholasticInfo = msg;

            this.invitationWindow.SetActive(true);

            // `beginTime` must match `yyyyMMddHHmmss` exactly, or `ParseExact` throws
            // `FormatException`.
            TimeSpan timeSpan = DateTime.ParseExact(interscholasticInfo.beginTime, "yyyyMMddHHmmss", CultureInfo.InvariantCulture) - Global.serverTime;
            this.invitationCountdownTime = timeSpan.TotalSeconds;
            if (timeSpan.TotalSeconds > 0 && !IsInvoking("countdown"))
            {
                interscholasticInfo = msg;
                // A zero start delay draws the first tick at once, then repeats every second. A
                // begin time already past leaves the window open with no countdown running.
                InvokeRepeating("countdown", 0, 1);
            }
        }

        /// <summary>
        /// 倒计时.
        /// </summary>
        private void countdown()
        {
            TimeSpan timeSpan = DateTime.ParseExact(interscholasticInfo.beginTime, "yyyyMMddHHmmss", CultureInfo.InvariantCulture) -
                Global.serverTime;

            this.invitationCountdownTime = timeSpan.TotalSeconds;

            // Truncated total seconds above 10 offer both buttons and show the remaining time in
            // the text. For example, 75.4 s left reads "75".
            if ((int)this.invitationCountdownTime > 10)
            {
                DebugManager.instance.addLog(">10");
                this.btnInvitationConfirm.SetActive(true);
                this.btnInvitationCancel.SetActive(true);
                this.labelCountdown.gameObject.SetActive(false);
                this.btnInvitationConfirm.transform.localPosition = new Vector3(200, -355, 0);
                this.labelMatchName.text = interscholasticInfo.matchName + "-" + Global.getGrade(interscholasticInfo.gradeNo) +
                    MatchData.getStageText(interscholasticInfo.stage) + "将在" + (int)invitationCountdownTime + "秒后开始，";
                this.labelInvitationText.text = "是否先前往比赛大厅看看？";
            }
            else if (timeSpan.Seconds > 0 && timeSpan.Seconds <= 10)
            {
                this.btnInvitationConfirm.SetActive(true);
                this.btnInvitationCancel.SetActive(false);
                this.labelCountdown.gameObject.SetActive(true);
                this.btnInvitationConfirm.transform.localPosition = new Vector3(0, -355, 0);
                this.labelMatchName.text = interscholasticInfo.matchName + "-" + Global.getGrade(interscholasticInfo.gradeNo) + MatchData.getStageText(interscholasticInfo.stage) + "即将开始，";
                this.labelInvitationText.text = "系统将在倒计时结束后将你传送至比赛场地";
                this.labelCountdown.text = timeSpan.Seconds.ToString();
            }
            else if (timeSpan.Seconds <= 0)
            {
                clkInvitationCancel();
                CancelInvoke();
            }
        }

        private void clkInvitationConfirm()
        {
            uncover = false;
            hide();

            // Uses the remainder from the last tick. More than 10 seconds opens the school PK
            // hall; otherwise it asks to enter the match directly.
            if (this.invitationCountdownTime > 10)
            {
                SchoolPKHall.instance.showPanel(true, true);
            }
            else
            {
                InterscholasticHall.instance.reqEnterMatch(interscholasticInfo.matchId);
            }
        }

        private void clkInvitationCancel()
        {
            // The flag is cleared first so that `hide` is never blocked here, which also stops the
            // countdown.
            uncover = false;
            hide();
        }
    }
}
