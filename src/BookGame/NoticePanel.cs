using UnityEngine;

namespace BookGame
{
    /// <summary>
    /// 公告：打开即视为已读，去掉主界面的红点
    /// </summary>
    public class NoticePanel : MonoBehaviour
    {
        public static NoticePanel instance;

        public GameObject window;
        public UILabel labelNotice;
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
            Global.userData.haveNewNotice = 0;
            MainPanel.instance.btnNotice.transform.Find("RedPoint").gameObject.SetActive(false);
            labelNotice.text = Global.userData.tips;
            window.SetActive(true);
        }
    }
}
