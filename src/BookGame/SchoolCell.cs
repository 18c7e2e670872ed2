/*
 * A list cell that keeps one school's info and shows its name on its "Label" child. A click asks
 * InterscholasticDetail for that school's players.
 */
using UnityEngine;

namespace BookGame
{
    public class SchoolCell : MonoBehaviour
    {
        UILabel _name;
        BookMsg.InterscholasticDetailSchoolInfo interscholasticDetailSchoolInfo = new BookMsg.InterscholasticDetailSchoolInfo();
        public void setData(BookMsg.InterscholasticDetailSchoolInfo schoolInfo)
        {
            // Null input is ignored, and the previous info stays in place for clicks.
            if (schoolInfo == null)
            {
                return;
            }
            interscholasticDetailSchoolInfo = schoolInfo;
            _name = transform.Find("Label").GetComponent<UILabel>();
            _name.text = schoolInfo.name;
        }
        void OnClick()
        {
            InterscholasticDetail.instance.reqInterscholasticSchoolPlayer(interscholasticDetailSchoolInfo.schoolId);
        }
    }
}
