/*
 * Collects log, warning and error lines in memory and passes each one to Unity's console, and also
 * to LogManager when one exists. While isShow is set, it draws the newest lines on screen on every
 * GUI pass.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using BookGame;

/// <summary>
/// 调试日志：记录日志、警告与错误；isShow 时在屏幕上显示最近的日志，sendLog 把日志上传到文件服务器
/// </summary>
public class DebugManager : MonoBehaviour
{
    public static DebugManager instance;

    public bool isShow;
    List<string> lines = new List<string>();
    /// <summary>
    /// Once the buffer holds more than 200 lines the oldest one is dropped, so memory stays
    /// bounded.
    /// </summary>
    const int maxLines = 200;

    void Awake()
    {
        instance = this;
    }

    void add(string line)
    {
        lines.Add(line);
        if (lines.Count > maxLines)
            lines.RemoveAt(0);
        Debug.Log(line);
        if (LogManager.instance != null)
            LogManager.instance.write(line);
    }

    public void addLog(string log)
    {
        add(log);
    }

    public void addWarning(string log)
    {
        add("[warning] " + log);
    }

    public void addError(string log, bool send = false)
    {
        add("[error] " + log);
        if (send)
            sendLog();
    }

    /// <summary>
    /// 把日志文件上传到文件服务器
    /// </summary>
    public void sendLog()
    {
        if (LogManager.instance != null)
            LogManager.instance.upload(Global.fileUrl + "log");
    }

    void OnGUI()
    {
        if (isShow)
        {
            GUIStyle style = new GUIStyle();
            style.fontSize = 20;
            style.normal.textColor = Color.white;
            // Shows the last 20 lines. With 200 lines stored, from is 180; with 7 stored, from is
            // 0 and all of them show.
            int from = Mathf.Max(0, lines.Count - 20);
            GUI.Label(new Rect(10, 10, Screen.width, Screen.height), string.Join("\n", lines.GetRange(from, lines.Count - from).ToArray()), style);
        }
    }
}
