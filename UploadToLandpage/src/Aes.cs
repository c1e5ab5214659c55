/*
 * Decrypts Base64-encoded AES-CBC ciphertext with a fixed key and IV, turning every failure into a
 * false return and an empty output rather than an exception.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace UploadToLandpage
{
    /// <summary>
    /// 解密产品配置中的加密字段 (AES-CBC, PKCS7, UTF-8)
    /// </summary>
    public static class Aes
    {
        /// <summary>
        /// 32 UTF-8 bytes, so AES-256; the 16-byte IV matches the AES block size.
        /// </summary>
        private const string KEY = "UploadToLandpageProductConfigKey";
        private const string IV = "LandingPageIV016";

        /// <summary>
        /// 解密一个Base64字段; 输入无效时返回false, 输出为空字符串
        /// </summary>
        public static bool DecryptString(string cipherText, ref string plainText)
        {
            plainText = string.Empty;
            try
            {
                byte[] cipherBytes = Convert.FromBase64String(cipherText);
                // Fully qualified because the bare name Aes would mean this enclosing class.
                using (var aes = System.Security.Cryptography.Aes.Create())
                {
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;
                    using (ICryptoTransform decryptor = aes.CreateDecryptor(Encoding.UTF8.GetBytes(KEY), Encoding.UTF8.GetBytes(IV)))
                    {
                        plainText = Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length));
                    }
                }
                return true;
            }
            catch (Exception)
            {
                // Reached on bad Base64, on a length that isn't a whole number of 16-byte blocks,
                // or on bad padding.
                return false;
            }
        }
    }
}
