/*
 * A progress window that callers show with a tip and a value from 0 to 1, hide, and query through
 * isActive. isActive reports whether the window object itself is active.
 */
using UnityEngine;

/// <summary>
/// 启动时的进度界面：一行提示和一个进度条
/// </summary>
public class DownloadPanel : MonoBehaviour
{
    public static DownloadPanel instance;

    public GameObject window;
    public UILabel labelTip;
    public UISlider sliderProgress;

    void Awake()
    {
        instance = this;
    }

    public void show(string tip, float progress)
    {
        window.SetActive(true);
        labelTip.text = tip;
        sliderProgress.value = progress;
    }

    public void hide()
    {
        window.SetActive(false);
    }

    public bool isActive()
    {
        return window.activeSelf;
    }
}
