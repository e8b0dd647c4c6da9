using System;

namespace TiffSplitter
{
    public static class Security
    {
        /// <summary>
        /// Reads one line of the product config file: Base64 text of AES-CBC data, its first 16 bytes
        /// the IV, under the SHA-256 of the key. A line that is not such data throws.
        /// </summary>
        public static string Decrypt(string cipherText, string key)
        {
            byte[] data = System.Convert.FromBase64String(cipherText);
            using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create())
            {
                aes.Key = System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(key));
                byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(data, 16, data.Length - 16), new ReadOnlySpan<byte>(data, 0, 16));
                return System.Text.Encoding.UTF8.GetString(plain);
            }
        }
    }
}
