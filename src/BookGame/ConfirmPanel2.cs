/*
 * Shows a two-line message window, reached through the static instance that Awake sets. A message
 * shown with useUncover set locks the window: later plain show calls are ignored and plain hide
 * calls leave it open. Only a forced hide or the timed close clears the lock. A positive delay
 * schedules clkConfirm, which clears the lock and then hides.
 */
using UnityEngine;

namespace BookGame
{
    public class ConfirmPanel2 : MonoBehaviour
    {
        public static ConfirmPanel2 instance;

        GameObject window;
        UILabel labelTitle1;
        UILabel labelTitle2;

        bool uncover;  //稳定提示，消息无法完成时一直提示文件，只有完成之后才消除

        //是否显示界面
        public bool isShow
        {
            get
            {
                // This is also false when this panel's own object is inactive, because it reads
                // the Window child's state in the hierarchy.
                return window.activeInHierarchy;
            }
        }

        void Awake()
        {
            instance = this;
            window = transform.Find("Window").gameObject;
            labelTitle1 = window.transform.Find("Title1").GetComponent<UILabel>();
            labelTitle2 = window.transform.Find("Title2").GetComponent<UILabel>();
        }

        public void show(string title1 = "", string title2 = "", bool useUncover = false, float delay = 0, int panelLayer = 2)
        {
            if (uncover && !useUncover)
            {
                return;
            }
            uncover = useUncover;
            // The delayed close of the message this one replaces must not close it.
            CancelInvoke("clkConfirm");
            labelTitle1.text = title1;
            labelTitle2.text = title2;
            window.SetActive(true);
            transform.GetComponent<UIPanel>().depth = panelLayer;
            if (delay > 0)
            {
                Invoke("clkConfirm", delay);
            }
        }

        void clkConfirm()
        {
            uncover = false;
            hide();
        }

        public void hide(bool force = false)
        {
            if (uncover && !force)
            {
                return;
            }
            uncover = false;
            // This cancels every pending Invoke on this component, including a scheduled
            // clkConfirm.
            CancelInvoke();
            window.SetActive(false);
        }
    }
}
