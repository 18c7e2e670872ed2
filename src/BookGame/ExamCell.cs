/*
 * Displays one exam row. setData fills the time and book labels and, while leftTime is positive,
 * disables the start button and counts down once per second until it reaches zero. The start
 * button asks ExamPanel to begin the exam, and its collider is disabled for three seconds to block
 * repeat clicks.
 */
using UnityEngine;

namespace BookGame
{
    public class ExamCell : MonoBehaviour
    {
        public UILabel labelTime;
        public UILabel labelBook;
        public UILabel labelCountdown;
        public GameObject btnStart;

        public BookMsg.ExamInfo exam;

        void Awake()
        {
            UIEventListener.Get(btnStart).onClick = (go) =>
            {
                btnStart.GetComponent<BoxCollider>().enabled = false;
                Invoke("SetBoxColliderOn", 3.0f);
                ExamPanel.instance.startExam((int)exam.examID);
            };
        }

        void SetBoxColliderOn()
        {
            btnStart.GetComponent<BoxCollider>().enabled = true;
        }

        public void setData(BookMsg.ExamInfo info)
        {
            exam = info;
            // Times are cut at fixed positions: the date is characters 0–9 and HH:mm starts at
            // index 11. Both strings therefore need at least 16 characters in that layout.
            labelTime.text = "[561e03]" + info.beginTime.Substring(0, 10) + "   [ff0000]" + info.beginTime.Substring(11, 5) + "-" + info.endTime.Substring(11, 5);
            foreach (uint bookID in info.listBook)
            {
                BookData book = DataManager.instance.getBookData((int)bookID);
                // Book names are appended to whatever text the label already holds.
                labelBook.text += "《" + book.bookName + "》";
            }
            if (info.leftTime <= 0)
            {
                btnStart.GetComponent<UIButton>().isEnabled = true;
                labelCountdown.gameObject.SetActive(false);
            }
            else
            {
                btnStart.GetComponent<UIButton>().isEnabled = false;
                labelCountdown.gameObject.SetActive(true);
                InvokeRepeating("refreshCountdown", 0, 1.0f);
            }
        }

        void refreshCountdown()
        {
            labelCountdown.text = string.Format("{0:00}", exam.leftTime / 3600) + ":" + string.Format("{0:00}", (exam.leftTime % 3600)/60) + ":" + string.Format("{0:00}", (exam.leftTime % 60));
            // The post-decrement shows the current value and then lowers it on the shared
            // ExamInfo. For example, 3725 shows 01:02:05. The tick that shows 00:00:00 re-enables
            // the button and stops the repeat.
            if (exam.leftTime-- <= 0)
            {
                btnStart.GetComponent<UIButton>().isEnabled = true;
                labelCountdown.gameObject.SetActive(false);
                CancelInvoke();
            }
        }
    }
}
