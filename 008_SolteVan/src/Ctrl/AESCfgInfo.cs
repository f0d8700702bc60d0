/*
 * Turns a UTF-8 string into Base64 ciphertext in one call, creating and disposing a new Aes
 * instance and encryptor each time.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using ICSharpCode.Core;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 云台 HTTP 接口报文的 AES 加密；密钥取程序设置 LordebexAESKey（16/24/32 字节），ECB/PKCS7，密文为 Base64
    /// </summary>
    public static class AESCfgInfo
    {
        public static string LordebexAESEncrypt(string text)
        {
            using (Aes aes = Aes.Create())
            {
                // The key's UTF-8 byte length must be 16, 24 or 32, or setting Key throws; a
                // multi-byte character counts as several bytes.
                aes.Key = Encoding.UTF8.GetBytes(PropertyService.Get("LordebexAESKey", string.Empty));
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.PKCS7;
                byte[] data = Encoding.UTF8.GetBytes(text);
                using (ICryptoTransform transform = aes.CreateEncryptor())
                {
                    // PKCS7 always adds padding, so 16 bytes of input give 32 bytes of ciphertext,
                    // 44 Base64 characters.
                    return Convert.ToBase64String(transform.TransformFinalBlock(data, 0, data.Length));
                }
            }
        }
    }
}
