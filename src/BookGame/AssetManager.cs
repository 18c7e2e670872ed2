using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace BookGame
{
    public class AssetRef{
        public AssetBundle asset;
        public string url;
        public string filename;
        public int version;
    }
    public class AssetManager : MonoBehaviour
    {
        public static AssetManager instance;
        public AssetBundleRequest abReq;
        public ResourceRequest resReq;
        [HideInInspector]
        public Object asset;
        private Dictionary<string, AssetRef> assets = new Dictionary<string, AssetRef>();
        private Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
        public WWW www;
        void Awake()
        {
            instance = this;
        }
        private System.Action<float> onAssetDownload;
        void Update()
        {
            if (www != null && onAssetDownload != null)
            {
                onAssetDownload(www.progress);
            }
        }

        public IEnumerator loadAsset(string url, int version, System.Action<AssetBundle> onfinish = null, System.Action<string> onerror = null, System.Action<float> ondownload = null)
        {
            onAssetDownload = ondownload;
            DebugManager.instance.addLog("loadAsset: " + url);
            DebugManager.instance.addLog("loadAsset: " + Caching.ready);
#if !UNITY_WEBGL
            while (!Caching.ready) {
                yield return new WaitForFixedUpdate ();
            }
            using (www = WWW.LoadFromCacheOrDownload (url, version)) {
#else
                        www = new WWW (url);
#endif
            yield return www;
            if (www.error == null) {
                if (onfinish != null) {
                    onfinish (www.assetBundle);
                }
            } else {
                WWWError err = new WWWError (url, www.error, "loadAsset error: err = {0}, url = {1}");
                if (onerror != null) {
                    onerror (err.ToString ());
                }
            }
#if !UNITY_WEBGL
            }
#endif
            // The request is done with, so Update stops reading its progress.
            onAssetDownload = null;
        }
        public IEnumerator loadAssets(List<KeyValuePair<string, int>> files){
            foreach (KeyValuePair<string, int> file in files) {
                string url = Global.assetDomain + file.Key;
                #if !UNITY_WEBGL
                while (!Caching.ready) {
                    yield return new WaitForFixedUpdate ();
                }
                using (www = WWW.LoadFromCacheOrDownload (url, file.Value)) {
                #else
                www = new WWW (url);
                #endif
                yield return www;
                // A failed download is not kept, and a file loaded again replaces its entry.
                #if !UNITY_WEBGL
                    if (www.error == null)
                        assets [file.Key] = new AssetRef ()
                        {
                            asset = www.assetBundle
                        };
                }
                #else
                if (www.error == null)
                    assets[file.Key] = new AssetRef()
                {
                    asset = www.assetBundle
                };
                #endif
            }
        }
        public Object getAsset(string filename)
        {
            if (assets.ContainsKey(filename))
            {
                return assets[filename].asset.mainAsset;
            }
            return null;
        }
        public Object getAsset(string filename, string assetname)
        {
            if (assets.ContainsKey(filename))
                return assets[filename].asset.LoadAsset(assetname);
            return null;
        }
        public Object getAsset(string filename, string asset, System.Type type)
        {
            if (assets.ContainsKey(filename))
                return assets[filename].asset.LoadAsset(asset, type);
            return null;
        }
        public IEnumerator getAssetAsync(string filename, string assetname)
        {
            abReq = assets[filename].asset.LoadAssetAsync(assetname, typeof(GameObject));
            yield return abReq;
        }
        public IEnumerator getOrLoadAsync(string filename, string path){
            if(PlayerPrefs.HasKey(filename))
            {
                abReq = assets[filename].asset.LoadAssetAsync(filename, typeof(GameObject));
                yield return abReq;
                asset = abReq.asset as GameObject;
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(path);
                sb.Append(filename);
                resReq = Resources.LoadAsync(sb.ToString());
                yield return resReq;
                asset = resReq.asset as GameObject;
            }
        }
        public Object getOrLoadAsset(string filename, string path){
            if(PlayerPrefs.HasKey(filename))
            {
                return getAsset(filename);
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(path);
                sb.Append(filename);
                return Resources.Load(sb.ToString());
            }
        }
        public Object getOrLoadAsset(string filename, string res, string path)
        {
            if(PlayerPrefs.HasKey(filename))
            {
                return getAsset(filename, res);
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(path);
                sb.Append(res);
                return Resources.Load(sb.ToString());
            }
        }
        public Object getOrLoadAsset(string filename, string res, System.Type type, string path)
        {
            if(PlayerPrefs.HasKey(filename))
            {
                return getAsset(filename, res, type);
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(path);
                sb.Append(res);
                return Resources.Load(sb.ToString(), type);
            }
        }
        public void unloadAsset(string file)
        {
            return;
        }

        public IEnumerator downloadTexture(string url, string path, System.Action onfinish = null)
        {
            using(WWW www = new WWW(url))
            {
            yield return www;

            if (www.error == null)
            {
                //清理遗留文件
                foreach(string file in Directory.GetFiles(path))
                {
                    File.Delete(file);
                }
                //保存图片文件
                int fileIdx = url.LastIndexOf('/') + 1;
                path += url.Substring(fileIdx, url.Length - fileIdx);
                FileStream fs = new FileStream (path, FileMode.Create);
                fs.Write (www.bytes, 0, www.bytes.Length);
                fs.Close ();
                if (onfinish != null)
                {
                    onfinish();
                }
            }
            else
            {
                Debug.Log("download error!");
            }
            }
        }
        public Texture2D getTexture(string path, string filename)
        {
            if (File.Exists (path + filename)) {
                try {
                    FileStream fs = new FileStream (path + filename, FileMode.Open);
                    byte[] bytes = new byte[fs.Length];
                    fs.Read (bytes, 0, (int)fs.Length);
                    fs.Close ();

                    Texture2D tex = new Texture2D (0, 0, TextureFormat.RGB24, false);
                    tex.LoadImage (bytes);
                    return tex;
                } catch (IOException e) {
                    DebugManager.instance.addLog ("getTexture exception: " + e.Message);
                }
            }
            return null;
        }

        public IEnumerator downloadFile(string url, string path, System.Action onfinish = null)
        {
            using(WWW www = new WWW(url))
            {
            yield return www;

            if (www.error == null)
            {
                //清理遗留文件
                    foreach (string file in Directory.GetFiles (path))
                {
                    File.Delete(file);
                }
                //保存图片文件
                int fileIdx = url.LastIndexOf('/') + 1;
                path += url.Substring(fileIdx, url.Length - fileIdx);
                FileStream fs = new FileStream (path, FileMode.Create);
                fs.Write (www.bytes, 0, www.bytes.Length);
                fs.Close ();
                if (onfinish != null)
                {
                    onfinish();
                }
            }
            else
            {
                Debug.Log("download error!");
                }
            }
        }
    }
}
