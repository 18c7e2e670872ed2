using UnityEngine;

namespace BookGame
{
    /// <summary>
    /// 账户：本人的学生卡片（UsrInfoPanel），浮在当前界面上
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
                UsrInfoPanel.instance.reqUserInfo((uint)Global.userData.userID);
            else
                UsrInfoPanel.instance.hide();
        }
    }
}
