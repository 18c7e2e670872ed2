/*
 * Hashes strings to MD5 hex text for HTTP use; Awake stores the component as the static instance,
 * so instance is null until Awake has run.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace BookGame
{
    /// <summary>
    /// HTTP 相关的公用方法
    /// </summary>
    public class HttpManager : MonoBehaviour
    {
        public static HttpManager instance;

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// 字符串的 MD5，32 位小写十六进制
        /// </summary>
        public string makeMD5(string str)
        {
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(str));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }
}
