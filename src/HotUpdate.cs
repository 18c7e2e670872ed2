/*
 * Start attaches GameManager to this object and then removes this component. The download
 * coroutine fetches an assembly and writes its bytes under the persistent data path. It then loads
 * the bytes and attaches that assembly's GameManager type if present. On error it retries after 3
 * seconds, and while a request exists Update shows its progress.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Reflection;

public class HotUpdate : MonoBehaviour {
    /// <summary>
    /// It stays non-null once the first request starts, so Update keeps reporting progress until
    /// this component is destroyed.
    /// </summary>
    WWW www;
	// Use this for initialization
	void Start () {
        gameObject.AddComponent<GameManager>();
        Object.Destroy(this);
    }

    void checkUpdate()
    {
        StartCoroutine(download());
    }

    IEnumerator download()
    {
        DownloadPanel.instance.show("正在获取更新信息",0.0f);
        www = new WWW("http://www.updates.example/ftp/book.dll");
        yield return www;
        if(www.error==null)
        {
            DownloadPanel.instance.show("成功获取更新信息", 1.0f);
            FileStream stream = new FileStream(Application.persistentDataPath+"/book.dll",FileMode.Create);
            stream.Write(www.bytes, 0, www.bytes.Length);
            stream.Flush();
            stream.Close();

            // The assembly is loaded from memory, from the bytes just downloaded, not from the
            // file just written.
            Assembly assembly = Assembly.Load(www.bytes);
            if (assembly.GetType("GameManager") != null)
                gameObject.AddComponent(assembly.GetType("GameManager"));
            Destroy(this);
        }
        else
        {
            DownloadPanel.instance.show("获取更新信息失败("+www.error+")，正在重试",0.0f);
            yield return new WaitForSeconds(3f);
            // The retry starts a new coroutine, so failures repeat every 3 seconds with no limit.
            checkUpdate();
        }
    }

    void Update()
    {
        if(www!=null)
        {
            DownloadPanel.instance.show("正在下载更新数据",www.progress);
        }
    }
}
