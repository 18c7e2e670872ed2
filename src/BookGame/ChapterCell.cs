/*
 * Runs one half-page of five chapter rows, the children Chapter0 to Chapter4. reset hides every
 * row and drops its data, setChapterData fills and shows one row, and refresh updates the cooldown
 * label of each filled row. A click enters the chapter through ChapterPanel only when that row
 * holds data and the chapter is not locked.
 */
using UnityEngine;

namespace BookGame
{
    /// <summary>
    /// 章节页的半页：五行章节，每行显示章节名、星数、锁和冷却时间，点击进入该章节
    /// </summary>
    public class ChapterCell : MonoBehaviour
    {
        /// <summary>
        /// Indexed like the Chapter0 to Chapter4 children; a null slot marks a hidden row that
        /// ignores clicks and refresh.
        /// </summary>
        ChapterData[] chapters = new ChapterData[5];

        Transform row(int index)
        {
            return transform.Find("Chapter" + index);
        }

        void Start()
        {
            for (int i = 0; i < chapters.Length; i++)
            {
                // Copy of the loop counter, so each click handler keeps its own row index instead
                // of the final value of i.
                int index = i;
                UIEventListener.Get(row(i).gameObject).onClick = delegate
                {
                    if (chapters[index] != null && !chapters[index].isLock)
                        ChapterPanel.instance.enterGame(chapters[index]);
                };
            }
        }

        public void reset()
        {
            for (int i = 0; i < chapters.Length; i++)
            {
                chapters[i] = null;
                row(i).gameObject.SetActive(false);
            }
        }

        public void setChapterData(int index, ChapterData data, int number)
        {
            chapters[index] = data;
            Transform t = row(index);
            t.gameObject.SetActive(true);
            t.Find("Number").GetComponent<UILabel>().text = number.ToString();
            t.Find("Name").GetComponent<UILabel>().text = data.chapterName;
            // Star s is shown when star >= s; star 2 shows Star1 and Star2 and hides Star3, and
            // star 0 hides all three.
            for (int s = 1; s <= 3; s++)
            {
                t.Find("Star" + s).GetComponent<UISprite>().spriteName = "星";
                t.Find("Star" + s).gameObject.SetActive(data.star >= s);
            }
            t.Find("Lock").GetComponent<UISprite>().spriteName = "锁";
            t.Find("Lock").gameObject.SetActive(data.isLock);
        }

        /// <summary>
        /// 冷却中的章节显示剩余时间
        /// </summary>
        public void refresh()
        {
            for (int i = 0; i < chapters.Length; i++)
            {
                if (chapters[i] == null)
                    continue;
                UILabel cd = row(i).Find("CD").GetComponent<UILabel>();
                // The label is hidden when cd is 0 or below, but its text is still rewritten.
                cd.gameObject.SetActive(chapters[i].cd > 0);
                cd.text = Global.formatTime(chapters[i].cd);
            }
        }
    }
}
