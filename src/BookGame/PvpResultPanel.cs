/*
 * Shows the end-of-match screen for a PVP room. showResult is the entry point. It closes the panel
 * currently marked in Global.curPanel, opens this one, and fills the winner and loser slots from
 * Global.roomData.member. It then picks the banner, gold text and character animation by whether
 * the match was a draw and whether the local user won, lost or only watched. The local player's
 * gold and PVP score are overwritten from the result, and the award counts up over two seconds in
 * a coroutine. The back and continue buttons both hide this panel and reopen PvpFacePanel.
 */
#pragma warning disable
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;
namespace BookGame {
    [Hotfix]
    public class PvpResultPanel : MonoBehaviour
    {

        /// <summary>
        /// Assigned in Awake so other code can reach showResult; it points to the most recently
        /// awakened instance.
        /// </summary>
        public static PvpResultPanel instance;

        private GameObject window;
        private GameObject btnBack;

        private UISprite spriteResult;
        private GameObject goWinner;
        private UISprite spriteWinnerHead;
        private UILabel labelWinnerName;
        private UILabel labelWinnerClass;

        private GameObject goLoser;
        private UISprite spriteLoserHead;
        private UILabel labelLoserName;
        private UILabel labelLoserClass;

        private UILabel labelWinGold;
        private UILabel labelNoGold;
        private GameObject btnContinue;

        private UILabel labelTime;

        private void Awake()
        {
            instance = this;

            window = transform.Find("Window").gameObject;
            btnBack = window.transform.Find("BackButton").gameObject;

            spriteResult = window.transform.Find("Result/Result").GetComponent<UISprite>();
            goWinner = window.transform.Find("Result/Winner/Winner").gameObject;
            spriteWinnerHead = window.transform.Find("Result/Winner/Head").GetComponent<UISprite>();
            labelWinnerName = window.transform.Find("Result/Winner/Name").GetComponent<UILabel>();
            labelWinnerClass = window.transform.Find("Result/Winner/Class").GetComponent<UILabel>();
            goLoser = window.transform.Find("Result/Loser/Loser").gameObject;
            spriteLoserHead = window.transform.Find("Result/Loser/Head").GetComponent<UISprite>();
            labelLoserName = window.transform.Find("Result/Loser/Name").GetComponent<UILabel>();
            labelLoserClass = window.transform.Find("Result/Loser/Class").GetComponent<UILabel>();
            labelWinGold = window.transform.Find("Result/Gold").GetComponent<UILabel>();
            labelNoGold = window.transform.Find("Result/NoGold").GetComponent<UILabel>();
            btnContinue = window.transform.Find("ContinueButton").gameObject;

            labelTime = window.transform.Find("Result/Time").GetComponent<UILabel>();
        }

        void Start()
        {
            UIEventListener.Get(btnBack).onClick = (go) =>
            {
                // Hiding first lets showPanel(false) reset a watcher's character before the face
                // panel opens.
                showPanel(false);
                PvpFacePanel.instance.showPanel(true);
            };
            UIEventListener.Get(btnContinue).onClick = (go) =>
            {
                showPanel(false);
                PvpFacePanel.instance.showPanel(true);
            };
        }

        public void showPanel(bool bShow)
        {
            window.SetActive(bShow);
            if (bShow)
            {
                // Marking this panel current lets the next panel close it by sending showPanel to
                // Global.curPanel.
                Global.curPanel = this.gameObject;

                BgManager.instance.show(BgManager.BgTex.Pvp);
                // The panel's GameObject name is used as the key for both the background music and
                // the character display.
                SoundManager.instance.playBgm(name);
                ChildMgr.instance.show(name, null);
            }
            else
            {
                // For a watcher, showResult switched the character to the winner's look, so it is
                // reset before being hidden.
                if(Global.roomData.isWatcher())
                {
                    ChildMgr.instance.reset();
                }
                ChildMgr.instance.hide();
            }
        }

        public void showResult(BookMsg.RecMatchOver result)
        {
            // Clears the room state and then closes the panel still marked current; this has to
            // come before showPanel(true), which makes this panel the current one.
            Global.roomData.state = RoomData.RoomState.None;
            Global.curPanel.SendMessage("showPanel", false);
            showPanel(true);

            // On a draw there are no result ids to use, so the room owner fills the winner slot
            // and the participant fills the loser slot; otherwise both slots come from the result
            // ids, which are expected to be keys in the member map.
            BookMsg.RoomMemberInfo winner;
            if (result.isDraw == 1)
            {
                winner = Global.roomData.member[Global.roomData.roomOwner];
            }
            else
            {
                winner = Global.roomData.member[result.winnerID];
            }
            Global.setHead(spriteWinnerHead, winner.clothID, winner.sex);
            labelWinnerName.text = winner.name;
            Global.setClass(labelWinnerClass, (int)winner.gradeNo, (int)winner.classNo);

            BookMsg.RoomMemberInfo loser;
            if (result.isDraw == 1)
            {
                loser = Global.roomData.member[Global.roomData.participant];
            }
            else
            {
                loser = Global.roomData.member[result.loserID];
            }
            Global.setHead(spriteLoserHead, loser.clothID, loser.sex);
            labelLoserName.text = loser.name;
            Global.setClass(labelLoserClass, (int)loser.gradeNo, (int)loser.classNo);

            labelTime.text = Global.getTimeStr(result.time);

            // A draw hides both the winner and loser badges and shows only the no-gold text.
            if(result.isDraw == 1)
            {
                spriteResult.spriteName = "平局彩带";
                goWinner.gameObject.SetActive(false);
                goLoser.gameObject.SetActive(false);
                labelWinGold.gameObject.SetActive(false);
                labelNoGold.gameObject.SetActive(true);
                labelNoGold.text = "此局为平局，没有对应收益！";
            }
            else if (Global.userData.userID == result.winnerID)
            {
                // Gold and PVP score are replaced with the winner's totals from the result, not
                // added to.
                Global.userData.gold = (int)result.winnerGold;
                Global.userData.pvpScore = (int)result.winnerPvpScore;

                spriteResult.spriteName = "胜利彩带";
                goWinner.gameObject.SetActive(true);
                goLoser.gameObject.SetActive(true);
                labelWinGold.gameObject.SetActive(true);
                labelWinGold.text = "0";
                // The gold label starts at 0, and the coroutine raises it to the award.
                StartCoroutine(increaseScore(result.award));
                labelNoGold.gameObject.SetActive(false);

                ChildMgr.instance.play(ChildMgr.AnimationType.Win);
            }
            else if (Global.userData.userID == result.loserID)
            {
                // The loser's totals overwrite the local values in the same way, and no award is
                // shown.
                Global.userData.gold = (int)result.loserGold;
                Global.userData.pvpScore = (int)result.loserPvpScore;

                spriteResult.spriteName = "失败彩带";
                goWinner.gameObject.SetActive(true);
                goLoser.gameObject.SetActive(true);
                labelWinGold.gameObject.SetActive(false);
                labelNoGold.gameObject.SetActive(true);
                labelNoGold.text = "不要气馁，请继续加油！";

                ChildMgr.instance.play(ChildMgr.AnimationType.Lose);
            }
            else if(Global.roomData.isWatcher())
            {
                // A watcher sees the win banner and the award count-up, with no change to their
                // own gold or score. If the local user matches none of these cases, the banner and
                // gold labels keep whatever an earlier result set.
                spriteResult.spriteName = "胜利彩带";
                goWinner.gameObject.SetActive(true);
                goLoser.gameObject.SetActive(true);
                labelWinGold.gameObject.SetActive(true);
                labelWinGold.text = "0";
                StartCoroutine(increaseScore(result.award));
                labelNoGold.gameObject.SetActive(false);
            }

            if(Global.roomData.isWatcher())
            {
                // Watchers see the winner's character: the display is rebuilt with the winner's
                // sex, cloth and pet before the win animation plays.
                ChildMgr.instance.reset((int)winner.sex, (int)winner.clothID, (int)winner.petID);
                ChildMgr.instance.show(name, null);
                ChildMgr.instance.play(ChildMgr.AnimationType.Win);
            }
        }

        IEnumerator increaseScore(int score)
        {
            // Shows the score times the elapsed fraction of two seconds, truncated: with score
            // 100, 0.5 s in gives 25 and 1.5 s gives 75. The line after the loop sets the exact
            // score, since the loop ends before reaching it.
            var time = Time.time;
            while (Time.time - time < 2)
            {
                labelWinGold.text = ((int)(score * (Time.time - time) / 2)).ToString();
                yield return null;
            }
            labelWinGold.text = score.ToString();
        }
    }
}
