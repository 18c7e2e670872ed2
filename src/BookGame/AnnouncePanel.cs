/*
 * Shows queued announcements one at a time on a timer. add puts the text in the queue type times
 * and starts the cycle unless a call to next is already scheduled. next shows one entry for
 * showTime seconds, then calls itself again, and hides the window once the queue is empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BookGame
{
    /// <summary>
    /// 公告栏：依次显示加入的公告，每条显示 showTime 秒，type 为重复次数
    /// </summary>
    public class AnnouncePanel : MonoBehaviour
    {
        public static AnnouncePanel instance;

        public GameObject window;
        public UILabel labelAnnounce;
        public float showTime = 10f;
        Queue<string> queue = new Queue<string>();

        void Awake()
        {
            instance = this;
        }

        public void add(string text, int type)
        {
            // A type of zero or less queues nothing. With showTime 10, add("x", 3) shows "x" for
            // 30 seconds and then hides the window.
            for (int i = 0; i < type; i++)
                queue.Enqueue(text);
            // The IsInvoking check keeps a second timer chain from starting; while one entry is
            // showing, new ones wait behind it.
            if (!IsInvoking("next"))
                next();
        }

        void next()
        {
            if (queue.Count == 0)
            {
                window.SetActive(false);
                return;
            }
            labelAnnounce.text = queue.Dequeue();
            window.SetActive(true);
            // The chain stops only when next finds the queue empty and hides the window.
            Invoke("next", showTime);
        }
    }
}
