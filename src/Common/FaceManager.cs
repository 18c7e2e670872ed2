/*
 * Builds one file name on Awake from the device MAC without colons, the local time to the
 * millisecond, and a random number from 1000 to 9999. The same name is returned until
 * ResetRandomNameString runs again.
 */
using System;
using UnityEngine;

namespace BookGame
{
    /// <summary>
    /// 人脸识别：上传照片所用的随机文件名
    /// </summary>
    public class FaceManager : MonoBehaviour
    {
        public static FaceManager instance;
        string randomName;

        void Awake()
        {
            instance = this;
            ResetRandomNameString();
        }

        public void ResetRandomNameString()
        {
            randomName = Global.mac.Replace(":", string.Empty) + DateTime.Now.ToString("yyyyMMddHHmmssfff") + UnityEngine.Random.Range(1000, 10000);
        }

        public string GetRandomNameString()
        {
            return randomName;
        }
    }
}
