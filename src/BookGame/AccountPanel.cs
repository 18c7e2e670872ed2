using UnityEngine;

namespace BookGame
{
    /// <summary>
    /// 账户：浮在当前界面上，显示姓名、班级、称号、星数与金币
    /// </summary>
    public class AccountPanel : MonoBehaviour
    {
        public static AccountPanel instance;

        public GameObject window;
        public UILabel labelName;
        public UILabel labelClass;
        public UILabel labelTitle;
        public UILabel labelStar;
        public UILabel labelGold;
        public GameObject btnClose;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            UIEventListener.Get(btnClose).onClick = delegate
            {
                showPanel(false);
            };
        }

        public void showPanel(bool bShow)
        {
            if (bShow)
            {
                labelName.text = Global.userData.name;
                Global.setClass(labelClass);
                Global.setTitle(labelTitle, Global.userData.star);
                labelStar.text = Global.userData.star.ToString();
                labelGold.text = Global.userData.gold.ToString();
            }
            window.SetActive(bShow);
        }
    }
}
