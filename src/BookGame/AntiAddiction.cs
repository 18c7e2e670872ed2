/*
 * Counts down a given allowance of play time each frame and, once begin starts it, checks every 5
 * seconds whether that time is used up. When it is, and the game is not in the answer state, it
 * shows a one-button notice with the accumulated online hours, logs out on confirm and stops
 * checking; clear stops the countdown and the checks.
 */
using UnityEngine;

namespace BookGame
{
    public class AntiAddiction : MonoBehaviour
    {
        public static AntiAddiction instance;
        // Use this for initialization
        void Awake ()
        {
            instance = this;
        }

        float leftTime = 0;
        public void begin(float time){
            leftTime = time;
            // Calling begin again only resets the remaining time, so the repeating check is never
            // scheduled twice.
            if (!IsInvoking ("check")) {
                InvokeRepeating ("check", 5, 5);
            }
        }
        static System.Action pw;
        void check(){
            if (Global.gameState == GameState.Answer) {
                return;
            }
            if (leftTime > 0) {
                return;
            }
            ConfirmPanel.instance.show ("今天累计在线时间已经超过" + Global.gameData.antiAddiction / 360 / 10f + "小时，请赶快去休息，明天再来！", 1, ()=>{
                LoginPanel.instance.reqLogout();
            });
            // Cancelling here makes the notice appear only once instead of again every 5 seconds.
            CancelInvoke ("check");
        }

        // Update is called once per frame
        void Update ()
        {
            if (leftTime > 0) {
                leftTime -= Time.deltaTime;
            }
        }

        public void clear(){
            leftTime = 0;
            if (IsInvoking ("check")) {
                CancelInvoke ("check");
            }
        }
    }
}
