/*
 * Opens the user's own info card through UsrInfoPanel, using the static instance set in Awake.
 * Closing it through the card's back button shows the character again when the current panel is
 * the main panel.
 */
using UnityEngine;

namespace BookGame
{
    /// <summary>
    /// 账户：本人的学生卡片（UsrInfoPanel），浮在当前界面上；从主界面打开的，返回时主界面的角色重新出现
    /// </summary>
    public class AccountPanel : MonoBehaviour
    {
        public static AccountPanel instance;

        void Awake()
        {
            instance = this;
        }

        public void showPanel(bool bShow)
        {
            if (bShow)
            {
                UIEventListener listener = UIEventListener.Get(UsrInfoPanel.instance.btnBack);
                // Removing before adding keeps exactly one handler, even if the panel is shown
                // many times.
                listener.onClick -= back;
                listener.onClick += back;
                // The request uses the user's own ID, cast to uint.
                UsrInfoPanel.instance.reqUserInfo((uint)Global.userData.userID);
            }
            else
                UsrInfoPanel.instance.hide();
        }

        void back(GameObject go)
        {
            // From any other current panel, back does nothing here.
            if (Global.curPanel == MainPanel.instance.gameObject)
                ChildMgr.instance.show(Global.curPanel.name, null);
        }
    }
}
