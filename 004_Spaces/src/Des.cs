using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Spaces
{
    /// <summary>
    /// DES with an 8-character key, also used as the IV. The cipher text is written as hex digits,
    /// so it can stand in an address as it is.
    /// </summary>
    public static class Des
    {
        public static string Encrypt(string source, string key)
        {
            byte[] data = Encoding.UTF8.GetBytes(source);
            using (DESCryptoServiceProvider des = Create(key))
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(data, 0, data.Length);
                }
                StringBuilder sb = new StringBuilder();
                foreach (byte b in ms.ToArray())
                {
                    sb.AppendFormat("{0:X2}", b);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Throws on text that is not hex or not encrypted with this key.
        /// </summary>
        public static string Decrypt(string source, string key)
        {
            byte[] data = new byte[source.Length / 2];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = Convert.ToByte(source.Substring(i * 2, 2), 16);
            }
            using (DESCryptoServiceProvider des = Create(key))
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(data, 0, data.Length);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        private static DESCryptoServiceProvider Create(string key)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Key = Encoding.ASCII.GetBytes(key);
            des.IV = Encoding.ASCII.GetBytes(key);
            return des;
        }
    }
}
