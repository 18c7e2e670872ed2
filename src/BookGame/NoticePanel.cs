/*
 * Keeps the notices carried by message 22006 and shows them in one label. Start registers the
 * handler, which replaces notices with the list parsed from that message; open joins each notice's
 * note with newlines. Until the message arrives the list is empty and the label shows no text.
 */
using System.Collections.Generic;
using UnityEngine;
using BookMsg;

namespace BookGame
{
    /// <summary>
    /// 公告：登录配置里带来的公告，打开即视为已读，去掉主界面的红点
    /// </summary>
    public class NoticePanel : MonoBehaviour
    {
        public static NoticePanel instance;

        public GameObject window;
        public UILabel labelNotice;
        public GameObject btnClose;
        List<AnnounceInfo> notices = new List<AnnounceInfo>();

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
            // Each 22006 message replaces the whole list rather than adding to it.
            MessageManager.register(22006, delegate (int id, byte[] data)
            {
                notices = new RecLoginConfig(data).listNotice;
            });
        }

        public void open()
        {
            Global.userData.haveNewNotice = 0;
            MainPanel.instance.btnNotice.transform.Find("RedPoint").gameObject.SetActive(false);
            labelNotice.text = string.Join("\n", notices.ConvertAll(n => n.note));
            window.SetActive(true);
        }
    }
}
