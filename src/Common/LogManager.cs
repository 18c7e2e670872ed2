/*
 * Keeps a log for each run: Awake empties log.txt under persistentDataPath, write appends lines
 * that start with the time, and upload posts the whole file's bytes to a URL.
 */
using System;
using System.IO;
using System.Net.Http;
using UnityEngine;

namespace BookGame
{
    /// <summary>
    /// 日志文件：DebugManager 记录的每一行写入本地文件，可上传到服务器
    /// </summary>
    public class LogManager : MonoBehaviour
    {
        public static LogManager instance;
        static readonly HttpClient client = new HttpClient();
        string path;

        void Awake()
        {
            instance = this;
            path = Application.persistentDataPath + "/log.txt";
            // Truncating here gives each launch a fresh log; write and upload rely on Awake having
            // set path.
            File.WriteAllText(path, string.Empty);
        }

        public void write(string line)
        {
            File.AppendAllText(path, DateTime.Now.ToString("HH:mm:ss ") + line + "\n");
        }

        public void upload(string url)
        {
            byte[] data = File.ReadAllBytes(path);
            // The post runs asynchronously and its result is not inspected.
            client.PostAsync(url, new ByteArrayContent(data)).ContinueWith(t => { });
        }
    }
}
