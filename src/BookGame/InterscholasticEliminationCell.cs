/*
 * Shows one elimination match between two schools and keeps it current. Awake caches the name,
 * score and pass widgets for the left and right sides under the Detail child. Start wires the
 * Watch and Newspaper buttons to the panel singleton. setData fills both sides from a match, and
 * onInterscholasticScore refreshes scores for the same roomId. The current match is held in info,
 * which both buttons hand to the panel.
 */
using UnityEngine;
using BookMsg;

/// <summary>
/// *校际赛的cell，包含二个字cell显示
/// </summary>
namespace BookGame
{
    public class InterscholasticEliminationCell : MonoBehaviour
    {
        /// <summary>
        /// Starts as an empty match, so a click before setData still passes an object; it is
        /// replaced by setData and by score updates for the same roomId.
        /// </summary>
        InterscholasticPKInfo info = new InterscholasticPKInfo();

        GameObject goDetail;
        GameObject btnNewspaper;
        GameObject btnWatch;
        class schoolInfo
        {
            public UILabel labelName;
            public UILabel labelScore;
            public UISprite spritePass;
        }
        /// <summary>
        /// Index 0 is the Left subtree and holds the match's school1; index 1 is the Right subtree
        /// and holds school2.
        /// </summary>
        schoolInfo[] school = new schoolInfo[2];

        void Awake()
        {
            // Awake runs before Start, so the buttons found here exist when Start registers their
            // handlers; a missing child makes Find return null and the .gameObject access throw.
            goDetail = transform.Find("Detail").gameObject;
            btnWatch = goDetail.transform.Find("Watch").gameObject;
            btnNewspaper = goDetail.transform.Find("Newspaper").gameObject;
            school[0] = new schoolInfo();
            school[0].labelName = goDetail.transform.Find("Left/Name").GetComponent<UILabel>();
            school[0].labelScore = goDetail.transform.Find("Left/Score").GetComponent<UILabel>();
            school[0].spritePass = goDetail.transform.Find("Left/Pass").GetComponent<UISprite>();
            school[1] = new schoolInfo();
            school[1].labelName = goDetail.transform.Find("Right/Name").GetComponent<UILabel>();
            school[1].labelScore = goDetail.transform.Find("Right/Score").GetComponent<UILabel>();
            school[1].spritePass = goDetail.transform.Find("Right/Pass").GetComponent<UISprite>();
        }

        void Start()
        {
            UIEventListener.Get(btnWatch).onClick = (go) =>
            {
                // The lambda reads info at click time, so it passes the match that setData last
                // stored.
                InterscholasticMatchPanel.instance.clkWatch(info);
            };
            UIEventListener.Get(btnNewspaper).onClick = clkNewspaper;
        }

        /// <summary>
        /// *根整个cell的数据添加
        /// </summary>
        /// <param name="match"></param>
        public void setData(InterscholasticPKInfo match)
        {
            // A null match keeps the previous display and info.
            if (match == null)
            {
                return;
            }
            info = match;

            InterScholasticMatchSchoolInfo school1 = InterscholasticMatchPanel.instance.getSchool(info.school1.schoolId, true);//*获取两个参加的学校名称
            // If the lookup finds no school, this side keeps whatever text it showed before.
            if (school1 != null) {
                school[0].labelName.text = school1.schoolName;
                school[0].labelScore.text = info.school1.score.ToString();
                // The pass mark shows only for the school whose id equals winner; if winner
                // matches neither id, both marks are hidden.
                school[0].spritePass.gameObject.SetActive(school1.schoolId == info.winner);
            }
            InterScholasticMatchSchoolInfo school2 = InterscholasticMatchPanel.instance.getSchool(info.school2.schoolId, true);
            if (school2 != null)
            {
                school[1].labelName.text = school2.schoolName;
                school[1].labelScore.text = info.school2.score.ToString();
                school[1].spritePass.gameObject.SetActive(school2.schoolId == info.winner);
            }
            //*获取两个学校的比分，根据比分添加哪个是赢家PASS(需要通知)
            //*状态按钮添加
            InterscholasticMatchPanel.instance.setWatchOrNewspaper(btnWatch, btnNewspaper, info.state);
        }

        /// <summary>
        /// *报纸按钮添加
        /// </summary>
        /// <param name="go"></param>
        void clkNewspaper(GameObject go)
        {
            if (info != null)
            {
                InterscholasticMatchPanel.instance.showMatchResult(true, info);
            }
        }

        void onInterscholasticScore(InterscholasticPKInfo msg)
        {
            // Updates for other rooms are ignored; only scores and pass marks are refreshed, while
            // names stay as setData set them.
            if(info==null || info.roomId!=msg.roomId)
            {
                return;
            }
            // Storing the update means later button clicks pass the new scores.
            info = msg;
            school[0].labelScore.text = info.school1.score.ToString();
            school[0].spritePass.gameObject.SetActive(info.school1.schoolId == info.winner);
            school[1].labelScore.text = info.school2.score.ToString();
            school[1].spritePass.gameObject.SetActive(info.school2.schoolId == info.winner);
        }
    }
}
