/*
 * Renders one head-to-head pairing of an elimination bracket: two player slots, a VS or draw icon
 * between them, and a name, score, head sprite and MVP badge for each slot. Awake resolves every
 * child widget once by path into two EliminationUI holders, index 0 for the Left subtree and 1 for
 * the Right, so setData must run only after Awake. setData looks up each player through
 * Global.matchData, copies the same name and score into the Normal, Win and Lose variants, and
 * lets EliminationUI.setState decide which variant is visible.
 */
using UnityEngine;
using QRCode;
using BookMsg;

namespace BookGame
{
    public class SchoolPKGradeEliminationCell : MonoBehaviour {
        /// <summary>
        /// Slot 0 is the left player (userId1, score1) and slot 1 the right player (userId2,
        /// score2); the array is sized for exactly these two.
        /// </summary>
        private EliminationUI[] eliminationUI = new EliminationUI[2];
        private GameObject objVsIcon;
        private GameObject objDrawIcon;

        void Awake() {
            objDrawIcon = transform.Find("Draw").gameObject;
            objVsIcon = transform.Find("Vs").gameObject;

            eliminationUI[0] = new EliminationUI();
            eliminationUI[0].spriteHead = transform.Find("Left/Head").GetComponent<UISprite>();
            eliminationUI[0].objNormal = transform.Find("Left/Normal").gameObject;
            eliminationUI[0].labelNormalName = transform.Find("Left/Normal/Name").GetComponent<UILabel>();
            eliminationUI[0].labelNormalScore = transform.Find("Left/Normal/Score").GetComponent<UILabel>();
            eliminationUI[0].objWin = transform.Find("Left/Win").gameObject;
            eliminationUI[0].labelWinName = transform.Find("Left/Win/Name").GetComponent<UILabel>();
            eliminationUI[0].labelWinScore = transform.Find("Left/Win/Score").GetComponent<UILabel>();
            eliminationUI[0].objLose = transform.Find("Left/Lose").gameObject;
            eliminationUI[0].labelLoseName = transform.Find("Left/Lose/Name").GetComponent<UILabel>();
            eliminationUI[0].labelLoseScore = transform.Find("Left/Lose/Score").GetComponent<UILabel>();
            eliminationUI[0].objMVP = transform.Find("Left/MVP").gameObject;

            eliminationUI[1] = new EliminationUI();
            eliminationUI[1].objNormal = transform.Find("Right/Normal").gameObject;
            eliminationUI[1].labelNormalName = transform.Find("Right/Normal/Name").GetComponent<UILabel>();
            eliminationUI[1].spriteHead = transform.Find("Right/Head").GetComponent<UISprite>();
            eliminationUI[1].labelNormalScore = transform.Find("Right/Normal/Score").GetComponent<UILabel>();
            eliminationUI[1].objWin = transform.Find("Right/Win").gameObject;
            eliminationUI[1].labelWinName = transform.Find("Right/Win/Name").GetComponent<UILabel>();
            eliminationUI[1].labelWinScore = transform.Find("Right/Win/Score").GetComponent<UILabel>();
            eliminationUI[1].objLose = transform.Find("Right/Lose").gameObject;
            eliminationUI[1].labelLoseName = transform.Find("Right/Lose/Name").GetComponent<UILabel>();
            eliminationUI[1].labelLoseScore = transform.Find("Right/Lose/Score").GetComponent<UILabel>();
            eliminationUI[1].objMVP = transform.Find("Right/MVP").gameObject;
            // MVP badges start hidden; setData turns on the badge whose user id equals the mvp
            // argument.
            eliminationUI[0].objMVP.gameObject.SetActive(false);
            eliminationUI[1].objMVP.gameObject.SetActive(false);
        }

        public void setData(SchoolPKMatchInfo match, SchoolPKEliminationInfo info, uint mvp,bool isSelStage) {
            // A finished room (roomState 2) with no winner (0) is a draw, so the draw icon
            // replaces the VS icon; any other combination shows VS.
            if (info.roomState == 2 && info.winner == 0)
            {
                objDrawIcon.SetActive(true);
                objVsIcon.SetActive(false);
            }
            else
            {
                objDrawIcon.SetActive(false);
                objVsIcon.SetActive(true);
            }
            uint matchId = match.matchId;
            SchoolPKPlayerInfo player1 = Global.matchData.getPlayer(matchId, info.userId1);
            // If the player is not found, this slot is left as it was, including text and
            // visibility from any earlier setData call.
            if (player1 != null)
            {
                eliminationUI[0].labelNormalName.text = player1.userName;
                eliminationUI[0].labelWinName.text = player1.userName;
                eliminationUI[0].labelLoseName.text = player1.userName;
                eliminationUI[0].labelNormalScore.text = info.score1.ToString();
                eliminationUI[0].labelWinScore.text = info.score1.ToString();
                eliminationUI[0].labelLoseScore.text = info.score1.ToString();
                Global.setHead(eliminationUI[0].spriteHead, player1.clothId, player1.sex);
                eliminationUI[0].setState(info.roomState, info.userId1, info.winner);
                eliminationUI[0].objMVP.SetActive(info.userId1 == mvp);
                // While the match is in state 1 during a selection stage, the slot is forced back
                // to its pre-result look: score 0 on the Normal label, only the Normal variant
                // shown and no MVP badge, overriding what was set above.
                if (match.state == 1 && isSelStage) {
                    eliminationUI[0].labelNormalScore.text = "0";
                    eliminationUI[0].setState(0, info.userId1, info.winner);
                    eliminationUI[0].objMVP.SetActive(false);
                }          
            }
            SchoolPKPlayerInfo player2 = Global.matchData.getPlayer(matchId, info.userId2);
            if (player2 != null)
            {     
                eliminationUI[1].labelNormalName.text = player2.userName;
                eliminationUI[1].labelWinName.text = player2.userName;
                eliminationUI[1].labelLoseName.text = player2.userName;
                eliminationUI[1].labelNormalScore.text = info.score2.ToString();
                eliminationUI[1].labelWinScore.text = info.score2.ToString();
                eliminationUI[1].labelLoseScore.text = info.score2.ToString();
                Global.setHead(eliminationUI[1].spriteHead, player2.clothId, player2.sex);
                eliminationUI[1].setState(info.roomState, info.userId2, info.winner);
                eliminationUI[1].objMVP.SetActive(info.userId2 == mvp);
                if (match.state == 1 && isSelStage) {
                    eliminationUI[1].labelNormalScore.text = "0";
                    eliminationUI[1].setState(0, info.userId1, info.winner);
                    eliminationUI[1].objMVP.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Holds the widgets of one slot; the Normal, Win and Lose groups each carry their own copy
        /// of the name and score, so whichever group is visible shows correct text.
        /// </summary>
        private class EliminationUI {
            public GameObject objNormal;
            public UILabel labelNormalName;
            public UISprite spriteHead;
            public UILabel labelNormalScore;
            public GameObject objWin;
            public UILabel labelWinName;
            public UILabel labelWinScore;
            public GameObject objLose;
            public UILabel labelLoseName;
            public UILabel labelLoseScore;
            public GameObject objMVP;
            
            /// <summary>
            /// Exactly one group is visible for states 0 to 2 and none for higher states. Example:
            /// state 2 with winner 5 shows Win for uId 5 and Lose for uId 7; state 2 with winner 0
            /// shows Win on both sides as a draw; state 1 shows Normal whatever the ids.
            /// </summary>
            public void setState(byte state, uint uId, uint winner) {
                objNormal.SetActive(state < 2);
                objWin.SetActive(state == 2 && uId == winner || 
                                 state == 2 && winner == 0);
                objLose.SetActive(state == 2 && uId != winner && winner != 0);
            }
        }
    }
}
