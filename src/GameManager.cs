/*
 * Boots the app and drives its startup: it attaches the manager components, reads saved school
 * settings and device identifiers from the Android activity, checks the network and the server's
 * version file, then either updates the apk or loads the background, sound and character asset
 * bundles before connecting to the game server. connectServer stores a one-shot callback that the
 * CONNECT handler runs once and then clears. checkLogin uses it to ask the server for the school
 * by machine code, and the reply handler saves the school settings, disconnects and moves on to
 * login. Steps share state through Global, PlayerPrefs and versionInfo, which getVersion fills and
 * initAsset reads, so the version fetch must succeed before any asset loading. Version and asset
 * failures retry after three seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;  //for switch Scene
using UnityEngine.Networking;
using RenderHeads.Media.AVProVideo;
using BookGame;
using BookMsg;

/// <summary>
/// Drives startup, the game-server connection, its heartbeat, apk updates, fingerprint messages and
/// QR scanning, mostly by calling into other managers and panels.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no check for an existing instance, so the last GameManager to wake is the
    /// one others reach.
    /// </summary>
    public static GameManager instance;

    /// <summary>
    /// Key/value pairs parsed from the server's version.book. getVersion fills it and initAsset
    /// reads the asset versions from it, so a key missing there makes int.Parse or the indexer
    /// throw.
    /// </summary>
    public Dictionary<string, string> versionInfo = new Dictionary<string, string>();
    /// <summary>
    /// Upgrade apk download progress, written by the download's progress callback and shown by
    /// Update each frame while above zero; reset to 0 on completion so the progress display stops.
    /// </summary>
    private float percent;
    /// <summary>
    /// One-shot callback that connect runs after the game server connects. Each connectServer call
    /// overwrites it, so only the latest caller's callback runs.
    /// </summary>
    private System.Action onConnectServer;

    public MediaPlayer media;
    public GameObject mediaPlayer;
    /// <summary>
    /// Guards checkFinshed so the video-end branch calls init only once.
    /// </summary>
    private bool finishedRun = false;

    /// <summary>
    /// Adds the manager components, then makes sure each panel under Download/Anchor carries its
    /// component, adding it only when absent so a component already placed in the scene isn't
    /// doubled.
    /// </summary>
    void Awake()
    {
        instance = this;
		Input.multiTouchEnabled = false; //关闭多点触控

        // Only Android, iOS and Windows players keep the screen awake and cap the frame rate at
        // 30; other platforms keep their defaults.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.targetFrameRate = 30;
        }

        gameObject.AddComponent<DebugManager>();
        gameObject.AddComponent<NetManager>();
        gameObject.AddComponent<LogManager>();
        gameObject.AddComponent<HttpManager>();
        gameObject.AddComponent<DataManager>();
        gameObject.AddComponent<AssetManager>();
        gameObject.AddComponent<BookManager>();
        gameObject.AddComponent<MessageManager>();
        gameObject.AddComponent<AntiAddiction>();
        gameObject.AddComponent<FaceManager>();

        // The scene must hold Download/Anchor with all four named children, or the lookups below
        // return null and the chained calls throw.
        Transform anchor = GameObject.Find("Download/Anchor").transform;
        if (anchor.Find("ConfirmPanel").gameObject.GetComponent<ConfirmPanel>() == null)
        {
            anchor.Find("ConfirmPanel").gameObject.AddComponent<ConfirmPanel>();
        }
        if (anchor.Find("ConfirmPanel2").gameObject.GetComponent<ConfirmPanel2>() == null)
        {
            anchor.Find("ConfirmPanel2").gameObject.AddComponent<ConfirmPanel2>();
        }
        if (anchor.Find("BlackPanel").gameObject.GetComponent<BlackPanel>() == null)
        {
            anchor.Find("BlackPanel").gameObject.AddComponent<BlackPanel>();
        }
        if (anchor.Find("Backdoor").gameObject.GetComponent<Backdoor>() == null)
        {
            anchor.Find("Backdoor").gameObject.AddComponent<Backdoor>();
        }
    }

    /// <summary>
    /// Handlers are registered before init starts the startup chain. CONNECT_FAIL reuses
    /// disconnect, so a failed connect also offers a reconnect.
    /// </summary>
    void Start()
    {
        MessageManager.register((int)MSG_ID.CONNECT, connect);
        MessageManager.register((int)MSG_ID.DISCONNECT, disconnect);
        MessageManager.register((int)MSG_ID.CONNECT_FAIL, disconnect);
        MessageManager.register((int)MSG_ID.REC_HEART, recHeart);

        MessageManager.register((int)MSG_ID.REC_REG_FINGER, recRegFinger);
        MessageManager.register((int)MSG_ID.REC_NEW_SCHOOL_BY_MAC, recSchoolByMac);

        init();
    }

    /**
     * 连接游戏服务器
     */
    public void connectServer(System.Action con)
    {
        // Stored before connecting so the CONNECT handler finds it however soon the connection
        // reports.
        onConnectServer = con;
        // Progress goes on the download panel while it is up, otherwise on the confirm panel.
        if (DownloadPanel.instance.isActive())
        {
            DownloadPanel.instance.show("正在连接服务器", 0f);
        }
        else
        {
            ConfirmPanel.instance.show("正在连接服务器...", 0, 5f);
        }
        string[] ss = Global.tcpServer.Split(':');
        NetManager.instance.connect(ss[0], int.Parse(ss[1]), SEVER_TYPE.GAME_SERVER, true);
    }

    private void connect(int id, byte[] data)
    {
        ConfirmPanel.instance.hide(false);

        // The first heartbeat goes 30 s after connecting, then one every 60 s until
        // disconnectServer or disconnect cancels it.
        InvokeRepeating("reqHeart", 30.0f, 60.0f);

        if (onConnectServer != null)
        {
            onConnectServer();
            onConnectServer = null;
        }

    }
    //发送心跳协议，服务器要每隔一定的时间收到这个协议
    private void reqHeart()
    {
        // No heartbeat is sent while the login window is shown.
        if (LoginPanel.instance.window.activeInHierarchy){
            return;
        }
        ReqHeart req = new ReqHeart();
        NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);
    }
    //收到服务器的心跳回复 
    private void recHeart(int id, byte[] data)
    {
        RecHeart msg = new RecHeart(data);
        // A result of -1 hands off to BlackPanel with stopType 4; any other result is ignored.
        if (msg.result == -1)
        {
            BlackPanel.instance.stopType = 4;
            BlackPanel.instance.reqCheckQuit(0);
        }
    }

    /// <summary>
    /// Stops the heartbeat first so none is sent on a closed link, and disconnects only when a
    /// connection exists.
    /// </summary>
    public void disconnectServer()
    {
        CancelInvoke("reqHeart");
        if (NetManager.instance.isConn(SEVER_TYPE.GAME_SERVER))
        {
            NetManager.instance.disconnect(SEVER_TYPE.GAME_SERVER);
        }
    }

    /// <summary>
    /// Handles both DISCONNECT and CONNECT_FAIL. The heartbeat stops in every case; while the login
    /// window is up no popup appears.
    /// </summary>
    private void disconnect(int id, byte[] data)
    {
        CancelInvoke("reqHeart");
        if (LoginPanel.instance.window.activeInHierarchy)
        {
            return;
        }
        ConfirmPanel.instance.show("与服务器失去连接，是否重连？", 2,
        () =>
        {
            // Reconnects and logs in again only when the game state is past Connected and an
            // account and password are saved. Any other case, or declining the popup, logs out.
            if (Global.gameState > GameState.Connected && PlayerPrefs.HasKey("account") && PlayerPrefs.HasKey("password"))
            {
                Global.hidePanels();
                connectServer(() =>
                {
                    LoginPanel.instance.autoLogin();
                });
            }
            else
            {
                Global.logOut();
            }
        },
        () =>
        {
            Global.logOut();
        });
    }

    private void connectFail()
    {
        ConfirmPanel.instance.show("连接服务器失败");
    }



    /// <summary>
    /// Reads the debug flag and saved school settings, asks the Android activity for device
    /// identifiers, then checks the network before the version check.
    /// </summary>
    private void init()
    {
        // The key's presence alone, whatever its value, switches off release mode, which makes
        // OnGUI draw the test banner.
        if (PlayerPrefs.HasKey("debug"))
        {
            Global.setRelease(false);
        }

        DownloadPanel.instance.show("正在读取本地配置", 1f);
        if(PlayerPrefs.HasKey("schoolID") == false)
        {
            DebugManager.instance.addWarning("not have schoolId PlayerPrefs");
        }

        // The saved mac is restored only for school devices. Other devices get a fresh one from
        // the activity below.
        if (PlayerPrefs.HasKey("schoolID"))
        {
            Global.schoolID = PlayerPrefs.GetInt("schoolID");
            if (Global.isSchoolDevice())
            {
                Global.mac = PlayerPrefs.GetString("mac");
            }
        }
        if (PlayerPrefs.HasKey("schoolType"))
        {
            Global.schoolType = PlayerPrefs.GetInt("schoolType");
        }
        DebugManager.instance.addLog("schoolID: " + Global.schoolID);
        
        DownloadPanel.instance.show("正在读取安卓信息", 1f);

        // Calls methods on Unity's current Android activity. GetImei, GetMac and CheckFinger must
        // exist on that activity for these calls to return.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                Global.imei = jo.Call<string>("GetImei");
                // A school device keeps the machine code it was registered with.
                if (Global.mac.Length == 0)
                    Global.mac = jo.Call<string>("GetMac");
                Global.hasFinger = jo.Call<bool>("CheckFinger");
            }
        }
        DownloadPanel.instance.show("正在检测网络", 0f);
        // Offline, checkNetwork returns false and passes checkVersion as the popup's callback, so
        // the version check runs either now or after the user confirms the no-network popup.
        if (checkNetwork(checkVersion))
        {
            checkVersion();
        }
    }

    //检测版本更新
    public void checkVersion()
    {
        // The version fetch and the lua download run as separate coroutines, and neither waits for
        // the other.
        StartCoroutine(getVersion());
        downloadXlua();
        //每天请求一次，防止admin上推送更新
        if (Global.isSchoolDevice() && !IsInvoking("checkVersion"))
        {
            // Seconds left until midnight: at 22:30:15 this is 86400 - 79200 - 1800 - 15 = 5385.
            // IsInvoking keeps retries from stacking a second daily timer.
            int nextTime = 86400 - DateTime.Now.Hour * 3600 - DateTime.Now.Minute * 60 - DateTime.Now.Second;
            Invoke("checkVersion", nextTime);
        }
    }

    //下载放在服务器端的lua
    public void downloadXlua()
    {
        StartCoroutine(LoadResourceCoroutine());
    }

    //下载放在服务器端的lua
    private IEnumerator LoadResourceCoroutine()
    {
        // The folder is created first so the writes below don't fail on a missing directory.
        string LuaPath = Application.persistentDataPath + "/MyLuaFile/";
        if (Directory.Exists(LuaPath) == false)
        {
            Directory.CreateDirectory(LuaPath);
        }

        // Global.xluaUrl is used as a plain prefix, so it must end with a separator.
        UnityWebRequest request = UnityWebRequest.Get(Global.xluaUrl + "myLuaFile.lua.txt");
        yield return request.SendWebRequest();
        string myLuaFileText = request.downloadHandler.text;
        // A failed download keeps the script saved before.
        if (string.IsNullOrEmpty(request.error))
            File.WriteAllText(Application.persistentDataPath + "/MyLuaFile/myLuaFile.lua.txt", myLuaFileText);
        request.Dispose();

        // The second file is requested only after the first request has finished.
        UnityWebRequest request1 = UnityWebRequest.Get(Global.xluaUrl + "myLuaDisable.lua.txt");
        yield return request1.SendWebRequest();
        string myLuaDisableText = request1.downloadHandler.text;
        if (string.IsNullOrEmpty(request1.error))
            File.WriteAllText(Application.persistentDataPath + "/MyLuaFile/myLuaDisable.lua.txt", myLuaDisableText);
        request1.Dispose();
    }

    /// <summary>
    /// Downloads version.book, parses it into versionInfo, then picks an apk update or asset
    /// loading. On error it retries every 3 s.
    /// </summary>
    private IEnumerator getVersion()
    {
        DownloadPanel.instance.show("正在获取版本信息", 0f);
        string versionUrl = Global.fileUrl + "version.book";
        DebugManager.instance.addLog("getVersion url: " + versionUrl);
        using (WWW www = new WWW(versionUrl))
        {
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                DownloadPanel.instance.show("成功获取版本信息", 1f);
                // Lines split on CRLF or LF with blank lines dropped. Each remaining line must
                // hold "key=value".
                string[] ss = www.text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < ss.Length; i++)
                {
                    // Split at the first '=' only: a value (a url's query) may hold more.
                    string[] tt = ss[i].Split(new char[] { '=' }, 2);
                    // A repeated key keeps the value from its last line.
                    versionInfo[tt[0]] = tt[1];
                }

                // With verCode 12 and version=13 an update starts. With 13 or higher locally,
                // assets load instead.
                int newVersion = int.Parse(versionInfo["version"]);
                DebugManager.instance.addLog("checkVersion curVersion: " + Global.verCode + "   newVersion: " + newVersion);
                if (Global.verCode < newVersion)
                {
                    string apkUrl = versionInfo["apkUrl"];
                    // School devices pass the url to the activity's Update method. Others download
                    // and install the apk here.
                    if (Global.isSchoolDevice())
                    {
                        updateApk(apkUrl);
                    }
                    else
                    {
                        downloadApk(apkUrl);
                    }
                }
                else
                {
                    startInitAsset();
                }
            }
            else
            {
                // Retrying through checkVersion also restarts the lua download each time.
                DownloadPanel.instance.show("获取版本信息失败(" + www.error + ")，正在重试", 0f);
                yield return new WaitForSeconds(3.0f);
                checkVersion();
            }
        }
    }

    /// <summary>
    /// When the active scene is named "scene", asset loading is skipped and login begins. Otherwise
    /// assets load only with a network, and the no-network popup retries this method.
    /// </summary>
    public void startInitAsset()
    {
        if (SceneManager.GetActiveScene().name == "scene")
        {
            checkLogin();
        }
        else if (checkNetwork(startInitAsset))
        {
            StartCoroutine(initAsset());
        }
    }

    /// <summary>
    /// Loads the background, sound and character bundles in order. A failed stage ends the
    /// coroutine and schedules startInitAsset in 3 s, which starts again from the background
    /// bundle.
    /// </summary>
    private IEnumerator initAsset()
    {
        string url = Global.bookUrl + "AssetBundle/Android/";
        // All four keys must be in versionInfo, set by a successful getVersion.
        int versionCharacter = int.Parse(versionInfo["verCharacter"]);
        int versionEffect = int.Parse(versionInfo["verEffect"]);
        int versionSound = int.Parse(versionInfo["verSound"]);
        int versionBg = int.Parse(versionInfo["verBg"]);

        // Captured by the failure callbacks and checked after each stage, so a failed stage stops
        // the ones after it.
        bool error = false;
        DownloadPanel.instance.show("正在读取背景数据", 1f);
        yield return StartCoroutine(AssetManager.instance.loadAsset(url + "bg.book", versionBg, (asset) =>
        {
            DownloadPanel.instance.show("成功读取背景数据", 1f);
            // A retry after a later stage failed keeps the background made before.
            if (BgManager.instance == null)
            {
                Instantiate(asset.LoadAsset("UI Bg"));
            }
            asset.Unload(false);
        }, (err) =>
        {
            DownloadPanel.instance.show("下载背景数据失败(" + err + ")，正在重试", 0f);
            Invoke("startInitAsset", 3.0f);
            error = true;
        }, (p) =>
        {
            // Progress shows only strictly between 0 and 1, so the read and success messages at 0
            // and 1 aren't overwritten.
            if (p > 0 && p < 1)
            {
                DownloadPanel.instance.show("正在下载背景数据", p);
            }
        }));
        if (error)
        {
            yield break;
        }
        DownloadPanel.instance.show("正在读取音乐数据", 1f);
        yield return StartCoroutine(AssetManager.instance.loadAsset(url + "sound.book", versionSound, (asset) =>
        {
            DownloadPanel.instance.show("成功读取音乐数据", 1f);
            // The sound object is created only once across retries, but playBgm runs on every
            // successful pass.
            if (SoundManager.instance == null)
            {
                Instantiate(asset.LoadAsset("Sound"));
            }
            SoundManager.instance.playBgm(string.Empty);
            asset.Unload(false);
        }, (err) =>
        {
            DownloadPanel.instance.show("下载音乐数据失败(" + err + ")，正在重试", 0f);
            Invoke("startInitAsset", 3.0f);
            error = true;
        }, (p) =>
        {
            if (p > 0 && p < 1)
            {
                DownloadPanel.instance.show("正在下载音乐数据", p);
            }
        }));
        if (error)
        {
            yield break;
        }
        DownloadPanel.instance.show("正在读取角色数据", 1f);
        yield return StartCoroutine(AssetManager.instance.loadAsset(url + "child.book", versionCharacter, (asset) =>
        {
            DownloadPanel.instance.show("成功读取角色数据", 1f);
            Instantiate(asset.LoadAsset("Child"));
            asset.Unload(false);
        }, (err) =>
        {
            DownloadPanel.instance.show("下载角色数据失败(" + err + ")，正在重试", 0f);
            Invoke("startInitAsset", 3.0f);
            error = true;
        }, (p) =>
        {
            if (p > 0 && p < 1)
            {
                DownloadPanel.instance.show("正在下载角色数据", p);
            }
        }));
        if (error)
        {
            yield break;
        }
        // After the character bundle, the "child" assets are loaded at the same character version,
        // then login begins.
        yield return StartCoroutine(AssetManager.instance.loadAssets(new List<KeyValuePair<string, int>> { new KeyValuePair<string, int>("child", versionCharacter) }));
        checkLogin();
    }

    /// <summary>
    /// Connects, then asks the server for the school by machine code. The reply arrives in
    /// recSchoolByMac.
    /// </summary>
    public void checkLogin()
    {
        connectServer(() =>
        {
            getSchool();//进弹出界面之前获取校园信息
        });
    }

    /// <summary>
    /// Private devices with saved credentials connect and log in by account. Otherwise the download
    /// panel hides and the login panel shows.
    /// </summary>
    public void autoLogin()
    {
        //学生机自动登陆
        if (Global.isPrivateDevice() && PlayerPrefs.HasKey("account") && PlayerPrefs.HasKey("password"))
        {
            connectServer(() =>
            {
                LoginPanel.instance.autoLoginByAccout();
            });
            return;
        }
        DownloadPanel.instance.hide();
        LoginPanel.instance.showPanel(true);
    }

    /// <summary>
    /// Hands the apk url to the activity's Update method, which does the installing.
    /// </summary>
    private void updateApk(string url)
    {
        DebugManager.instance.addLog("autoUpdate " + url);
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("Update", new object[] {url});
            }
        }
    }

    private void downloadPercent(string s)
    {
    }
    /// <summary>
    /// On mobile data the user is asked first. Declining skips the update and goes on to asset
    /// loading with the current version.
    /// </summary>
    private void downloadApk(string url)
    {
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            ConfirmPanel.instance.show("您当前没有连接wifi，确定要使用流量下载新版本？", 2,
            () => {
                startDownloadApk(url);
            },
            () => {
                startInitAsset();
            }, true);
        }
        else
        {
            startDownloadApk(url);
        }
    }

    /// <summary>
    /// Saves to temporaryCachePath/book.apk. On completion percent is reset and installing is
    /// scheduled 0.1 s later through Invoke.
    /// </summary>
    private void startDownloadApk(string url)
    {
        DebugManager.instance.addLog("downloadApk " + url + " " + Application.temporaryCachePath + "/book.apk");
        BookManager.instance.downloadFile(url, Application.temporaryCachePath + "/book.apk", () =>
        {
            percent = 0;
            Invoke("startInstallApk", 0.1f);           
        },
        (p) =>
        {
            percent = p;
        });
    }

    /// <summary>
    /// Devices with a schoolID install through the activity's Install method. Others build an
    /// Android intent chosen by SDK level: below 24 a file uri, 24 and above a FileProvider uri.
    /// </summary>
    private void startInstallApk()
    {
        if (Global.schoolID > 0)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("Install", new object[] {Application.temporaryCachePath + "/book.apk"});
                }
            }
        }
        else
        {

            if (GetSDKLevel() < 24)
            {
                installApk(Application.temporaryCachePath + "/book.apk");
            }
            else
            {
                installApkAbove24(Application.temporaryCachePath + "/book.apk");
            }
        }
    }
    /// <summary>
    /// Builds an ACTION_VIEW intent with the apk mime type. Unless bReTry is set, it adds NEW_TASK
    /// and targets the package installer activity. Returns true when startActivity throws nothing,
    /// otherwise logs the error and returns false.
    /// </summary>
    private bool installApk(string path, bool bReTry = false)
    {
        try
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            String intentClassAction = intentClass.GetStatic<string>("ACTION_VIEW");
            int intentClassFlag = intentClass.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK");
            AndroidJavaObject jo_intent = new AndroidJavaObject("android.content.Intent", intentClassAction);

            // 获取Apk文件的Uri
            AndroidJavaObject jo_file = new AndroidJavaObject("java.io.File", path);
            AndroidJavaClass jc_Uri = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject jo_uri = jc_Uri.CallStatic<AndroidJavaObject>("fromFile", jo_file);
            jo_intent.Call<AndroidJavaObject>("setDataAndType", jo_uri, "application/vnd.android.package-archive");
            if (!bReTry)
            {
                //不加下面这句话。不会弹出是否安装的提示
                jo_intent.Call<AndroidJavaObject>("addFlags", intentClassFlag);
                //限制范围。不让其变成别的程序的。比如既是文件管理器。也是可以安装APK的程序
                jo_intent.Call<AndroidJavaObject>("setClassName", "com.android.packageinstaller", "com.android.packageinstaller.PackageInstallerActivity");
            }
            AndroidJavaClass jc_Player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo_Activity = jc_Player.GetStatic<AndroidJavaObject>("currentActivity");
            jo_Activity.Call("startActivity", jo_intent);

            DebugManager.instance.addLog("Install New Apk Ok");
            return true;
        }
        catch (Exception e)
        {
            DebugManager.instance.addError("Error Install APK:" + e.Message + " -- " + e.StackTrace + "  bRetry="+bReTry,true);
            return false;
        }
    }

    /// <summary>
    /// Reads Build.VERSION.SDK_INT through raw JNI calls.
    /// </summary>
    private int GetSDKLevel()
    {
        IntPtr intPtr = AndroidJNI.FindClass("android.os.Build$VERSION");
        IntPtr fieldID = AndroidJNI.GetStaticFieldID(intPtr, "SDK_INT", "I");
        int sdk = AndroidJNI.GetStaticIntField(intPtr, fieldID);
        DebugManager.instance.addLog("GetSDKLevel " + sdk);
        return sdk;
    }
    /// <summary>
    /// Uses getUriForFile with the authority packageName + ".fileprovider", so a FileProvider must
    /// be declared under that authority or the call throws and false is returned.
    /// </summary>
    private bool installApkAbove24(string apkPath)
    {
        try
        {
            DebugManager.instance.addLog(SystemInfo.operatingSystem);
            AndroidJavaClass jc_Player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo_Activity = jc_Player.GetStatic<AndroidJavaObject>("currentActivity");
            //获取context
            AndroidJavaObject application = jo_Activity.Call<AndroidJavaObject>("getApplicationContext");
            //获取packageName
            String packageName = application.Call<String>("getPackageName");
            String authority = packageName + ".fileprovider";

            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            String intentClassAction = intentClass.GetStatic<string>("ACTION_VIEW");//intent.ACTION_VIEW
            AndroidJavaObject jo_intent = new AndroidJavaObject("android.content.Intent", intentClassAction);

            int intentClassFlag = intentClass.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK");//intent.FLAG_ACTIVITY_NEW_TASK
            // The read-grant flag lets the installer open the content uri this intent carries.
            int intentClassFlagGrand = intentClass.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION");//intent.FLAG_GRANT_READ_URI_PERMISSION

            // 获取Apk文件的Uri
            AndroidJavaObject jo_file = new AndroidJavaObject("java.io.File", apkPath);
            AndroidJavaClass jc_Uri = new AndroidJavaClass("android.support.v4.content.FileProvider");
            //从7.0开始别用Uri.fromFile来获取APK的Uri。应该使用限制范围更小的FileProvider
            AndroidJavaObject jo_uri = jc_Uri.CallStatic<AndroidJavaObject>("getUriForFile", application, authority, jo_file);
            jo_intent.Call<AndroidJavaObject>("setDataAndType", jo_uri, "application/vnd.android.package-archive");
            //不加下面这句话。不会弹出是否安装的提示
            jo_intent.Call<AndroidJavaObject>("addFlags", intentClassFlag);
            jo_intent.Call<AndroidJavaObject>("addFlags", intentClassFlagGrand);
            jo_Activity.Call("startActivity", jo_intent);

            DebugManager.instance.addLog("Install New Apk Ok");
            return true;
        }
        catch (Exception e)
        {
            DebugManager.instance.addError("Error Install APK24:" + e.Message + " -- " + e.StackTrace, true);
            return false;
        }
    }

    /// <summary>
    /// flag is "-1|reason" on failure. On success ss[1] becomes the login code, sent as a finger
    /// login after connecting.
    /// </summary>
    private void getFinger(string flag)
    {
        string[] ss = flag.Split('|');
        if (ss[0] == "-1")
        {
            ConfirmPanel.instance.show("指纹采集失败：" + ss[1]);
            return;
        }
        string finger1 = ss[1];
		connectServer(() =>
		{
			ReqNewLogin req = new ReqNewLogin();
			req.action = (byte)LoginPanel.LoginWay.Finger;
			req.code = finger1;
			req.schoolID = (uint)Global.schoolID;
			req.platform = LoginPanel.instance.platform;
			req.machineCode = Global.mac;
			req.version = Application.version;
			NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);
		});
    }

    /// <summary>
    /// On success flag must hold at least four '|' fields, since ss[3] is read as the template sent
    /// with the current user's ID.
    /// </summary>
    private void regFinger(string flag)
    {
        DebugManager.instance.addLog("regFinger: " + flag);
        string[] ss = flag.Split('|');
        if (ss[0] == "-1")
        {
            ConfirmPanel.instance.show("指纹采集失败：" + ss[1]);
            return;
        }
        string finger1 = string.Empty;

        string finger2 = string.Empty;

        string template = ss[3];
        ReqRegFinger req = new ReqRegFinger();
        req.userID = (uint)Global.userData.userID;
        req.finger1 = finger1;
        req.finger2 = finger2;
        req.fingerTemplate = template;

        NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);
    }

    /// <summary>
    /// A result of 0 means success. Any other result shows the server's message.
    /// </summary>
    private void recRegFinger(int id, byte[] data)
    {
        RecRegFinger msg = new RecRegFinger(data);
        if (msg.result == 0)
        {
            ConfirmPanel.instance.show("指纹采集成功");
        }
        else
        {
            ConfirmPanel.instance.show("指纹采集失败：" + msg.msg);
        }
    }

    /// <summary>
    /// percent above zero means an apk download is running, so its progress is redrawn each frame.
    /// </summary>
    void Update()
    {
        if (percent > 0)
        {
            DownloadPanel.instance.show("正在下载升级包", percent);
        }
        // Escape opens the quit prompt only on private devices.
        if (Input.GetKeyDown(KeyCode.Escape) && Global.isPrivateDevice())
        {
            ConfirmPanel.instance.show("确定退出？", 2, () => {
                Application.Quit();
            });
        }
    }

    /// <summary>
    /// When the intro video has finished, hides both player objects and runs init once, guarded by
    /// finishedRun.
    /// </summary>
    public void checkFinshed()
    {
      if (finishedRun == false && media.Control.IsFinished())
      {
            mediaPlayer.SetActive(false);
            media.gameObject.SetActive(false);
            Debug.Log("is finished");
            finishedRun = true;
            init();
      }
    }

    /// <summary>
    /// Draws the test banner whenever release mode is off, placed 450 px left of screen centre.
    /// </summary>
    void OnGUI()
    {
        if (Global.release == false)
        {
            GUIStyle titleStyle = new GUIStyle();
            titleStyle.fontSize = 50;
            titleStyle.normal.textColor = Color.white;
            GUI.Label(new Rect(Screen.width / 2 - 450, 50, 2000, 50), "测试版本测试版本测试版本重要的事说3遍", titleStyle);
        }
    }

    /// <summary>
    /// Turns off the background, UI and download cameras so the QR scanner's view is what renders.
    /// The background camera is looked up first under its clone name, then its scene name.
    /// onStopwork turns them back on, and a finished scan calls onScan, stops the scanner and
    /// destroys it.
    /// </summary>
    public void scanQrcode(QRCodeDecodeController.QRScanFinished onScan)
    {
        GameObject camera1 = GameObject.Find("UI Bg(Clone)/Camera");
        if(camera1 == null)
            camera1 = GameObject.Find("UI Bg/Camera");
        if(camera1 != null)
            camera1.GetComponent<Camera>().enabled = false;
        camera1 = GameObject.Find("UI Root/Camera");
        if(camera1 != null)
            camera1.GetComponent<Camera>().enabled = false;
        camera1 = GameObject.Find("Download/Camera");
        if(camera1 != null)
            camera1.GetComponent<Camera>().enabled = false;

        GameObject goQrcode = Instantiate(Resources.Load("QrCode")) as GameObject;
        QRCodeDecodeController qrController = goQrcode.GetComponentInChildren<QRCodeDecodeController>();
        qrController.onStopwork += (txt) =>
        {
            GameObject camera = GameObject.Find("UI Bg(Clone)/Camera");
            if (camera == null)
                camera = GameObject.Find("UI Bg/Camera");
            if (camera != null)
                camera.GetComponent<Camera>().enabled = true;
            camera = GameObject.Find("UI Root/Camera");
            if (camera != null)
                camera.GetComponent<Camera>().enabled = true;
            camera = GameObject.Find("Download/Camera");
            if (camera != null)
                camera.GetComponent<Camera>().enabled = true;
        };
        qrController.onQRScanFinished += (txt) =>
        {
            onScan(txt);
            qrController.StopWork();
            Destroy(goQrcode);
        };
    }

    /// <summary>
    /// Returns false only when the device reports no network at all. Offline, onCheckNoNetwork
    /// replaces the popup when given; otherwise the popup runs onClkNoNetwork.
    /// </summary>
    public bool checkNetwork(System.Action onClkNoNetwork = null, System.Action onCheckNoNetwork = null)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (onCheckNoNetwork == null)
            {
                ConfirmPanel.instance.show("您当前没有网络连接，请检测网络设置！", 1, onClkNoNetwork);
            }
            else
            {
                onCheckNoNetwork();
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// A schoolID above zero saves the school ID and type, the mac on school devices, and the
    /// special and camera flags when set. Non-private devices also copy grade and class into
    /// userData. Zero marks a personal machine and saves schoolID 0.
    /// </summary>
    private void recSchoolByMac(int id, byte[] data)
    {
        RecNewSchoolByMac msg = new RecNewSchoolByMac(data);

        if (msg.schoolID > 0)/*真机上的设备*/
        {
            Global.schoolID = (int)msg.schoolID;
            Global.schoolType = msg.schoolType;

            PlayerPrefs.SetInt("schoolID", Global.schoolID);
            PlayerPrefs.SetInt("schoolType", Global.schoolType);
            DebugManager.instance.addLog("school: " + Global.schoolID + "   hasFinger: " + Global.hasFinger);
            if (Global.isSchoolDevice())
            {
                PlayerPrefs.SetString("mac", Global.mac);
            }
            //登陆界面控制
            if (msg.specialFlag > 0)
            {
				Global.specialflag = msg.specialFlag;
                Global.setSpecialSchool();
                PlayerPrefs.SetInt("specialflag", Global.specialflag);
            }
            if (msg.cameraFlag > 0)
            {
                PlayerPrefs.SetInt("cameraflag", (int)msg.cameraFlag);
            }
            if (Global.isPrivateDevice() == false)/*校园设备*/
            {
                Global.userData.gradeID = (int)msg.gradeID;
                Global.userData.gradeNo = msg.gradeNo;
                Global.userData.classID = (int)msg.classID;
                Global.userData.classNo = msg.classNo;
            }
        }
        else
        {
            Global.schoolID = 0;
            PlayerPrefs.SetInt("schoolID", Global.schoolID);
            DebugManager.instance.addLog("personal machine, school: " + Global.schoolID);
        }
        // Saved before moving on, so the next init reads these values.
        PlayerPrefs.Save();

        LoginPanel.instance.refresh();

        // Disconnects before autoLogin, which reconnects with its own callback when logging in
        // automatically.
        disconnectServer();

        // The experience button shows only for public schools with a schoolID above zero.
        if (Global.schoolType == (int)SchoolType.PUBLIC && (Global.schoolID > 0))
        {
            LoginPanel.instance.btnExperience.SetActive(true);
        }
        else
        {
            LoginPanel.instance.btnExperience.SetActive(false);
        }
        autoLogin();
    }

    /// <summary>
    /// Sends the mac that init read, so it must run after init.
    /// </summary>
    public void getSchool()
    {
        ReqNewSchoolByMac req = new ReqNewSchoolByMac();
        req.mac = Global.mac;
        NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);
    }
}
