/*
 * Fetches book files from the book server into a local folder per book and passes them to
 * DataManager. Start loads every numeric folder already on disk. downloadBook and downloadBooks
 * start coroutines that fetch book.xml, question.xml and cover.jpg, write them along with
 * update.txt, parse them, and then fetch the pictures the questions name. In a batch, downloads
 * run one after another, and the batch callback runs once all of them have ended, whether or not
 * each one succeeded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace BookGame
{
    /// <summary>
    /// 书籍下载：书的文件（book.xml、question.xml、封面与插图）从书籍服务器下载到本地书目录，
    /// 再读入 DataManager。本地书目录里的 update.txt 记下书的更新时间。
    /// </summary>
    public class BookManager : MonoBehaviour
    {
        public static BookManager instance;

        /// <summary>
        /// One book to fetch. onFinish runs only after a successful download, and onProgress, when
        /// set, receives the fraction of the three main files received so far.
        /// </summary>
        public class DownloadTask
        {
            public int bookID;
            public Action onFinish;
            public string updateTime;
            public Action<float> onProgress;

            public DownloadTask(int bookID, Action onFinish, string updateTime, Action<float> onProgress = null)
            {
                this.bookID = bookID;
                this.onFinish = onFinish;
                this.updateTime = updateTime;
                this.onProgress = onProgress;
            }
        }

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// 读入本地已有的书
        /// </summary>
        void Start()
        {
            string dir = Application.persistentDataPath + "/book/";
            if (!Directory.Exists(dir))
                return;
            // Only folder names that parse as integers are treated as books; other folders are
            // skipped.
            foreach (string path in Directory.GetDirectories(dir))
            {
                int bookID;
                if (int.TryParse(Path.GetFileName(path), out bookID))
                    loadBookData(bookID);
            }
        }

        string bookFileUrl(int bookID, string file)
        {
            // For book 12 and cover.jpg this gives bookUrl followed by book/12/cover.jpg.
            return Global.bookUrl + "book/" + bookID + "/" + file;
        }

        /// <summary>
        /// 从本地书目录读入一本书；没有时返回 false
        /// </summary>
        public bool loadBookData(int bookID)
        {
            string path = Global.getBookPath(bookID);
            // Both XML files must exist for the book to load. update.txt is optional, and when
            // present its text replaces the book's updateTime.
            if (!File.Exists(path + "book.xml") || !File.Exists(path + "question.xml"))
                return false;
            DataManager.instance.loadBook(File.ReadAllText(path + "book.xml"));
            DataManager.instance.loadQuestion(File.ReadAllText(path + "question.xml"));
            if (File.Exists(path + "update.txt"))
                DataManager.instance.bookData[bookID].updateTime = File.ReadAllText(path + "update.txt");
            return true;
        }

        /// <summary>
        /// 本地有书就读入，否则开始下载
        /// </summary>
        public void downloadBook(int bookID)
        {
            // Only this overload checks for a local copy first; the overloads that take a callback
            // always download.
            if (!loadBookData(bookID))
                downloadBook(bookID, string.Empty, null);
        }

        public void downloadBook(int bookID, Action onFinish)
        {
            downloadBook(bookID, string.Empty, onFinish);
        }

        public void downloadBook(int bookID, string updateTime, Action onFinish)
        {
            StartCoroutine(download(new DownloadTask(bookID, onFinish, updateTime)));
        }

        public void downloadBooks(List<int> books, Action onFinish)
        {
            List<DownloadTask> tasks = new List<DownloadTask>();
            foreach (int id in books)
                tasks.Add(new DownloadTask(id, null, string.Empty));
            downloadTasks(tasks, onFinish);
        }

        /// <summary>
        /// 依次下载，全部完成后回调
        /// </summary>
        public void downloadTasks(List<DownloadTask> tasks, Action onFinish)
        {
            // The list is copied so that later changes by the caller do not alter the batch that
            // is running.
            StartCoroutine(runTasks(new List<DownloadTask>(tasks), onFinish));
        }

        IEnumerator runTasks(List<DownloadTask> tasks, Action onFinish)
        {
            foreach (DownloadTask task in tasks)
                yield return StartCoroutine(download(task));
            if (onFinish != null)
                onFinish();
        }

        IEnumerator download(DownloadTask task)
        {
            string path = Global.getBookPath(task.bookID);
            Directory.CreateDirectory(path);
            string[] files = { "book.xml", "question.xml", "cover.jpg" };
            Dictionary<string, byte[]> got = new Dictionary<string, byte[]>();
            // All three files are held in memory first. An error on any of them stops before
            // anything is written, so existing local files stay as they were. Progress reports
            // 1/3, then 2/3, then 1.
            for (int i = 0; i < files.Length; i++)
            {
                WWW www = new WWW(bookFileUrl(task.bookID, files[i]));
                yield return www;
                if (www.error != null)
                {
                    DebugManager.instance.addWarning("download book " + task.bookID + " " + files[i] + ": " + www.error);
                    yield break;
                }
                got[files[i]] = www.bytes;
                if (task.onProgress != null)
                    task.onProgress((i + 1) * 1.0f / files.Length);
            }
            foreach (KeyValuePair<string, byte[]> file in got)
                File.WriteAllBytes(path + file.Key, file.Value);
            // update.txt is written even when updateTime is empty, as happens with
            // downloadBook(bookID).
            File.WriteAllText(path + "update.txt", task.updateTime);
            DataManager.instance.loadBook(System.Text.Encoding.UTF8.GetString(got["book.xml"]));
            // loadQuestion returns the picture file names to fetch, and it may return null.
            List<string> pictures = DataManager.instance.loadQuestion(System.Text.Encoding.UTF8.GetString(got["question.xml"]));
            DataManager.instance.bookData[task.bookID].updateTime = task.updateTime;
            if (pictures != null)
            {
                foreach (string picture in pictures)
                {
                    WWW www = new WWW(bookFileUrl(task.bookID, picture));
                    yield return www;
                    // A picture that fails is skipped without a warning and does not stop the
                    // other pictures or onFinish.
                    if (www.error == null)
                        File.WriteAllBytes(path + picture, www.bytes);
                }
            }
            if (task.onFinish != null)
                task.onFinish();
        }

        /// <summary>
        /// 下载一个文件到 path，带进度回调
        /// </summary>
        public void downloadFile(string url, string path, Action onFinish, Action<float> onProgress)
        {
            StartCoroutine(fetchFile(url, path, onFinish, onProgress));
        }

        IEnumerator fetchFile(string url, string path, Action onFinish, Action<float> onProgress)
        {
            WWW www = new WWW(url);
            while (!www.isDone)
            {
                if (onProgress != null)
                    onProgress(Mathf.Max(www.progress, 0.01f));
                yield return null;
            }
            if (www.error != null)
            {
                DebugManager.instance.addWarning("download " + url + ": " + www.error);
                // On an error nothing is written and neither callback is called again.
                yield break;
            }
            File.WriteAllBytes(path, www.bytes);
            if (onProgress != null)
                onProgress(1f);
            if (onFinish != null)
                onFinish();
        }
    }
}
