/*
 * Summary window: open adds up getStar over every book in DataManager.bookData and shows that
 * total with the number of stored books, recomputing both on each open. Close only hides the
 * window; Global.curPanel is never touched, so the window opens over the current panel.
 */
using UnityEngine;

namespace BookGame
{
    /// <summary>
    /// 阅读银行：已下载的书与各书得到的星数
    /// </summary>
    public class ReadBankPanel : MonoBehaviour
    {
        public static ReadBankPanel instance;

        public GameObject window;
        public UILabel labelBooks;
        public UILabel labelStar;
        public GameObject btnClose;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            UIEventListener.Get(btnClose).onClick = delegate
            {
                window.SetActive(false);
            };
        }

        public void open()
        {
            int star = 0;
            foreach (BookData book in DataManager.instance.bookData.Values)
                star += book.getStar();
            labelBooks.text = DataManager.instance.bookData.Count + "本";
            labelStar.text = star.ToString();
            window.SetActive(true);
        }
    }
}
