/*
 * Opens an on-screen input window filled with a given value. When OK is clicked, it hides the
 * window and hands the typed text to the callback from the latest show call; Start wires the click
 * once.
 */
using System;
using UnityEngine;

namespace BookGame
{
    /// <summary>
    /// 屏幕键盘：mode 0 输入账号，1 输入密码；确定后把输入交给回调
    /// </summary>
    public class Keyboard : MonoBehaviour
    {
        public static Keyboard instance;

        public GameObject window;
        public UIInput input;
        public GameObject btnOK;
        public int mode;
        Action<string> onFinish;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            UIEventListener.Get(btnOK).onClick = delegate
            {
                // Hiding the window before the callback runs lets the callback call show again and
                // reopen it.
                window.SetActive(false);
                if (onFinish != null)
                    onFinish(input.value);
            };
        }

        public void show(int type, string value, Action<string> finish)
        {
            mode = type;
            onFinish = finish;
            input.value = value;
            window.SetActive(true);
        }
    }
}
