/*
 * Toggles the on-screen debug log after five quick clicks on this object. A gap of more than one
 * second between clicks restarts the count at one.
 */
using UnityEngine;

namespace BookGame
{
    /// <summary>
    /// 维护入口：连续点击 5 次（每次间隔不超过 1 秒）切换屏幕日志
    /// </summary>
    public class Backdoor : MonoBehaviour
    {
        int clicks;
        float lastClick;

        void OnClick()
        {
            clicks = Time.realtimeSinceStartup - lastClick > 1f ? 1 : clicks + 1;
            lastClick = Time.realtimeSinceStartup;
            if (clicks >= 5)
            {
                clicks = 0;
                DebugManager.instance.isShow = !DebugManager.instance.isShow;
            }
        }
    }
}
