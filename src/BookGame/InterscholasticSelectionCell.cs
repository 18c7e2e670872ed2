/*
 * Fills one round cell of an interscholastic selection bracket: setData shows an empty placeholder
 * when there is no match, or else the two school names and scores with the player's own school on
 * the left. Awake must run before setData, because it finds the child objects that setData writes
 * to. The Watch and Newspaper buttons hand the stored match to the shared panel, and
 * onInterscholasticScore refreshes only the scores for the same room.
 */
using UnityEngine;

namespace BookGame
{
    public class InterscholasticSelectionCell : MonoBehaviour
    {
        /// <summary>
        /// Holds the match passed to setData, or null when the cell is empty; the click handlers do
        /// nothing while it is null.
        /// </summary>
        BookMsg.InterscholasticPKInfo info = new BookMsg.InterscholasticPKInfo();
        GameObject goSpace;
        GameObject goDetail;
        GameObject btnNewspaper;
        GameObject btnWatch;
        UISprite spritePass;
        UILabel labelTitle;
        class schoolInfo{
            public UILabel labelName;
            public UILabel labelScore;
        }
        /// <summary>
        /// Index 0 is the left side (the player's school after the swap) and index 1 is the right
        /// side; Awake fills both.
        /// </summary>
        schoolInfo[] school = new schoolInfo[2];
        void Awake()
        {
            goSpace = transform.Find ("Space").gameObject;
            goDetail = transform.Find ("Detail").gameObject;
            spritePass = goDetail.transform.Find ("Pass").GetComponent<UISprite> ();
            btnWatch = goDetail.transform.Find ("Watch").gameObject;
            btnNewspaper = goDetail.transform.Find ("Newspaper").gameObject;
            labelTitle = transform.Find ("Title").GetComponent<UILabel> ();
            school [0] = new schoolInfo ();
            school [0].labelName = goDetail.transform.Find ("Left/Name").GetComponent<UILabel> ();
            school [0].labelScore = goDetail.transform.Find ("Left/Score").GetComponent<UILabel> ();
            school [1] = new schoolInfo ();
            school [1].labelName = goDetail.transform.Find ("Right/Name").GetComponent<UILabel> ();
            school [1].labelScore = goDetail.transform.Find ("Right/Score").GetComponent<UILabel> ();
        }

        // Use this for initialization
        void Start () {
            // Set in Start, after Awake has found the buttons.
            UIEventListener.Get (btnWatch).onClick = clkWatch;
            UIEventListener.Get (btnNewspaper).onClick = clkNewspaper;
        }

        public void setData(int index, BookMsg.InterscholasticPKInfo match = null){
            // The round label gets index + 1, so index 0 labels the first round.
            labelTitle.text = "选拔赛第" + Global.getNumber (index + 1) + "轮";
            info = match;
            if (info == null) {
                goDetail.SetActive (false);
                goSpace.SetActive (true);
                return;
            }
            goDetail.SetActive (true);
            goSpace.SetActive (false);
            // Runs before the lookups, so school1 and school2 already hold their left and right
            // places.
            ownSchoolLeft ();
            BookMsg.InterScholasticMatchSchoolInfo left = InterscholasticMatchPanel.instance.getSchool(info.school1.schoolId, true);
            BookMsg.InterScholasticMatchSchoolInfo right = InterscholasticMatchPanel.instance.getSchool(info.school2.schoolId, true);
            // If the panel has no entry for a school, that side's labels keep whatever text they
            // held before.
            if(left != null){
                school [0].labelName.text = left.schoolName;
                school [0].labelScore.text = info.school1.score.ToString ();
            }
            if(right != null){
                school [1].labelName.text = right.schoolName;
                school [1].labelScore.text = info.school2.score.ToString ();
            }
            // Only index 3, the fourth round, shows the advance badge, choosing its sprite by
            // whether the winner is the player's school.
            if (index == 3) {
                spritePass.gameObject.SetActive (true);
                spritePass.spriteName = info.winner == Global.userData.schoolID ? "晋级" : "未晋级";
            } else {
                spritePass.gameObject.SetActive (false);
            }
            // match is the same object as info here, so the state comes from the just-swapped
            // match.
            InterscholasticMatchPanel.instance.setWatchOrNewspaper (btnWatch, btnNewspaper, match.state);
        }

        /// <summary>
        /// Swaps so the player's own school is always school1 and shows on the left. This changes
        /// the object the cell was given, as info is that same reference.
        /// </summary>
        void ownSchoolLeft(){
            if (info.school1.schoolId != Global.userData.schoolID) {
                BookMsg.InterscholasticPKSchoolInfo temp = info.school1;
                info.school1 = info.school2;
                info.school2 = temp;
            }
        }

        /// <summary>
        /// Shows the advance sprite whatever round or data the cell holds.
        /// </summary>
        public void setPass(){
            spritePass.gameObject.SetActive (true);
            spritePass.spriteName = "晋级";
        }

        void clkNewspaper(GameObject go){
            if (info != null) {
                InterscholasticMatchPanel.instance.showMatchResult (true, info);
            }
        }

        void clkWatch(GameObject go){
            if (info != null) {
                InterscholasticMatchPanel.instance.clkWatch (info);
            }
        }

        /// <summary>
        /// Ignores score updates for other rooms, or when the cell is empty. The player's own school
        /// is swapped to school1 as setData does, then school1 goes left and school2 goes right.
        /// </summary>
        void onInterscholasticScore(BookMsg.InterscholasticPKInfo msg){
            // Matches are told apart by roomId, so an update from any other room leaves this cell
            // unchanged.
            if (info == null || info.roomId != msg.roomId) {
                return;
            }
            // The incoming message replaces the stored match, so later Watch and Newspaper clicks
            // pass the updated object; names are not redrawn, only scores.
            info = msg;
            ownSchoolLeft ();
            school [0].labelScore.text = info.school1.score.ToString ();
            school [1].labelScore.text = info.school2.score.ToString ();
        }
    }
}
