/*
 * Hosts one Lua environment per component. Awake creates it, adds a custom loader and runs
 * myLuaFile. OnDisable runs myLuaDisable while the environment is still alive, and OnDestroy
 * disposes it. LoadResource downloads an asset bundle and stores one prefab in a static dictionary
 * shared by all instances, which GetGameObject reads.
 */
using UnityEngine;
using XLua;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

public class MyXluaVm : MonoBehaviour
{
    LuaEnv luaEnv;
    public static Dictionary<string, GameObject> prefabDict = new Dictionary<string, GameObject>();
    public static string fileUrl = "http://203.0.113.10:82/ftp/AssetBundles/";
    void Awake()
    {
        luaEnv = new LuaEnv();
        luaEnv.AddLoader(MyLoader);
        luaEnv.DoString("require 'myLuaFile'");
    }

    /// <summary>
    /// "util" comes from Resources. Any other name is read from a ".lua.txt" file under
    /// persistentDataPath. Returning null lets xLua try its other loaders.
    /// </summary>
    byte[] MyLoader(ref string path)//一个测试的自定义 Loader
    {
        if (path == "util")
        {
            TextAsset file = Resources.Load<TextAsset>("util.lua");
            return System.Text.Encoding.UTF8.GetBytes(file.text);
        }
        else
        {
            string filepath = Application.persistentDataPath + "/MyLuaFile/" + path + ".lua.txt";
            if (!File.Exists(filepath))
            {
                return null;
            }
            return System.Text.Encoding.UTF8.GetBytes(File.ReadAllText(filepath));
        }
    }

    void OnDisable()
    {
        luaEnv.DoString("require 'myLuaDisable'");
    }

    void OnDestroy()
    {
        luaEnv.Dispose();
    }
    /// <summary>
    /// Uses Unity's == on Object, so a destroyed object also counts as null.
    /// </summary>
    public static bool IsNull(UnityEngine.Object o)
    {
        return o == null;
    }
    /// <summary>
    /// Returns null until a LoadResource call for that name has finished.
    /// </summary>
    public static GameObject GetGameObject(string goName)
    {
        if (prefabDict.ContainsKey(goName))
        {
            return prefabDict[goName];
        }
        return null;
    }

    IEnumerator LoadResourceCoroutine(string resName, string filePath)
    {
        var request = UnityWebRequest.GetAssetBundle(fileUrl + filePath);
        yield return request.SendWebRequest();
        // A failed request gives no bundle and no prefab; a name loaded again is replaced.
        AssetBundle ab = string.IsNullOrEmpty(request.error) ? (request.downloadHandler as DownloadHandlerAssetBundle).assetBundle : null;
        request.Dispose();
        if (ab == null)
            yield break;
        GameObject go = ab.LoadAsset<GameObject>(resName);
        prefabDict[resName] = go;
    }
    /// <summary>
    /// Called from Lua. The prefab appears in prefabDict only once the coroutine finishes, not when
    /// this returns.
    /// </summary>
    [LuaCallCSharp]
    public void LoadResource(string resName, string filePath)
    {
        StartCoroutine(LoadResourceCoroutine(resName, filePath));
    }
}
