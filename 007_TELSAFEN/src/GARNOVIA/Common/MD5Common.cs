/*
 * Computes an MD5 hash and returns it as a lowercase hex string; the string overload first
 * converts text to bytes with Encoding.Default.
 */
using System.Security.Cryptography;
using System.Text;

namespace GARNOVIA.Common
{
    /// <summary>
    /// MD5加密类
    /// </summary>
    public class MD5Common
    {
        /// <summary>
        /// 计算byte[]数据的MD5值
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static string GetMd5(byte[] info)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] bytemd5 = md5.ComputeHash(info);
            string str = null;
            // Each of the 16 hash bytes becomes two hex digits via "x2", so the result is always
            // 32 characters; e.g. byte 10 gives "0a".
            for (int iLoop = 0; iLoop < bytemd5.Length; iLoop++)
            {
                str += bytemd5[iLoop].ToString("x2");
            }
            return str;
        }

        /// <summary>
        /// 加密单个字符串
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string GetMd5(string str)
        {
            return GetMd5(Encoding.Default.GetBytes(str));
        }
    }
}
