/*
 * Encrypts and decrypts strings with Triple DES, using a key derived from a caller-supplied
 * passphrase. The constructor hashes the passphrase once, and each call builds a new algorithm
 * instance with that key, ECB mode and PKCS7 padding. Text goes in as UTF-8 and ciphertext comes
 * out as Base64, and Decrypt reverses those steps.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace TelsaFen.Common
{
    /// <summary>
    /// 3DES 加解密（记住的登录密码）：密钥取调用方所给文本的 MD5，ECB/PKCS7，密文为 Base64
    /// </summary>
    public class Encrypt3DES
    {
        private readonly byte[] key;

        public Encrypt3DES(string key)
        {
            using (MD5 md5 = MD5.Create())
            {
                // MD5 yields 16 bytes, which TripleDES accepts as a two-key length. The same
                // passphrase always gives the same key.
                this.key = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
        }

        /// <summary>
        /// 加密
        /// </summary>
        public string Encrypt(string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            using (ICryptoTransform transform = CreateAlgorithm().CreateEncryptor())
            {
                return Convert.ToBase64String(transform.TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// 解密
        /// </summary>
        public string Decrypt(string text)
        {
            // Text that is not valid Base64 throws FormatException before any decryption.
            byte[] data = Convert.FromBase64String(text);
            using (ICryptoTransform transform = CreateAlgorithm().CreateDecryptor())
            {
                return Encoding.UTF8.GetString(transform.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private TripleDES CreateAlgorithm()
        {
            // No IV is set because ECB mode does not use one.
            TripleDES des = TripleDES.Create();
            des.Key = key;
            des.Mode = CipherMode.ECB;
            des.Padding = PaddingMode.PKCS7;
            return des;
        }
    }
}
