using System;
using System.Security.Cryptography;
using System.Text;

namespace CheckSheet
{
    // Symmetric encryption of a text under a key string: AES, key and IV derived from the key
    // string, UTF-8 text in, Base64 out; Decrypt reverses Encrypt under the same key string.
    public class classEncriptDecript
    {
        private readonly byte[] key;

        private readonly byte[] iv;

        public classEncriptDecript(string keyText)
        {
            byte[] keyBytes = Encoding.UTF8.GetBytes(keyText);
            using (SHA256 sha = SHA256.Create())
                key = sha.ComputeHash(keyBytes);
            using (MD5 md5 = MD5.Create())
                iv = md5.ComputeHash(keyBytes);
        }

        public string Encrypt(string text)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(key, iv))
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        public string Decrypt(string text)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(key, iv))
            {
                byte[] cipher = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }
    }
}
