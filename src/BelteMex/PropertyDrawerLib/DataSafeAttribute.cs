/*
 * Declares an inspector attribute that carries layered decryption settings, and a helper that
 * undoes those layers. The attribute holds either a list of key strings or the name of a method
 * that supplies the key, together with a parallel list of algorithm types and some line-count
 * settings. DataSafeFunction.Decrypt takes a Base64 string and walks the key and type lists from
 * last to first. It decrypts once for each usable pair, feeds each output into the next step, and
 * reads the final bytes as UTF-8 text.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;

namespace BelteMex.PropertyDrawerLib
{
    public class DataSafeAttribute : PropertyAttribute
    {
        public bool SingleLine = false;
        public int MinLineCount = 1;
        /// <summary>
        /// SingleLine, MinLineCount and LineCount are only stored here. The three-argument
        /// constructor is the only one that changes LineCount from its default of 10.
        /// </summary>
        public int LineCount = 10;

        /// <summary>
        /// 修飾屬性，兌換兩層，一層StringKeyAttribute為Key，另一層為CryptoAlgorithmAttribute
        /// </summary>
        /// <param name="keys">放在StringKeyAttribute的字串列表</param>
        /// <param name="cryptos">CryptoAlgorithmAttribute的類別列表</param>
        public DataSafeAttribute(string[] keys, Type[] cryptos)
        {
            this.keys = keys;
            this.cryptos = cryptos;
        }

        /// <summary>
        /// 修飾屬性，兌換兩層，一層為外部提供的方法名稱，其回傳值為Key，另一層為CryptoAlgorithmAttribute
        /// </summary>
        /// <param name="passwordFunc">一個返回string的函式名稱</param>
        /// <param name="cryptos">CryptoAlgorithmAttribute的類別列表</param>
        public DataSafeAttribute(string passwordFunc, Type[] cryptos)
        {
            // In this mode Keys stays null, so the key has to come through the method named by
            // PasswordFunction rather than from Keys.
            keys = null;
            this.cryptos = cryptos;
            PasswordFunction = passwordFunc;
        }

        public DataSafeAttribute(int lineCount, string[] keys, Type[] cryptos)
        {
            this.LineCount = lineCount;
            this.keys = keys;
            this.cryptos = cryptos;
        }

        public string[] Keys
        {
            get { return keys; }
        }

        public Type[] Cryptos
        {
            get { return cryptos; }
        }

        /// <summary>
        /// No constructor sets EnableFunction; it can only be given as a named argument on the
        /// attribute.
        /// </summary>
        public string EnableFunction { set; get; }
        public string PasswordFunction { set; get; }
        private string[] keys;
        private Type[] cryptos;
    }

    public static class DataSafeFunction
    {
        public static string Decrypt(string cipherString, string[] keys, Type[] cryptos, bool useHashing)
        {
            byte[] bytes;
            byte[] results;
            // results starts as the decoded bytes, so when every pair is skipped the raw Base64
            // payload comes back as UTF-8 text.
            byte[] encryptedBytes = Convert.FromBase64String(cipherString);
            results = encryptedBytes;
            // The loop walks backwards, so the last key and type pair is undone first. cryptos
            // must be at least as long as keys, because both are indexed with the same i.
            for (int i = keys.Length - 1; i >= 0; i--)
            {
                string key = keys[i];
                Type crypto = cryptos[i];

                // A null key or a null type skips that layer and leaves encryptedBytes unchanged
                // for the next pair.
                if (key != null && crypto != null)
                {
                    if (useHashing)
                    {
                        // With hashing, a key of any length becomes a 16-byte MD5 digest, so the
                        // algorithm must accept a 128-bit key. Without hashing, the UTF-8 bytes of
                        // the key are used as they are and must already be a valid key size.
                        MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                        bytes = hashmd5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
                        hashmd5.Clear();
                    }
                    else
                    {
                        bytes = System.Text.Encoding.UTF8.GetBytes(key);
                    }

                    // The type must have a public parameterless constructor and derive from
                    // SymmetricAlgorithm, or this construction and cast fail.
                    SymmetricAlgorithm algorithm = (SymmetricAlgorithm)crypto.GetConstructor(new Type[0]).Invoke(null);
                    if (algorithm != null)
                    {
                        algorithm.Key = bytes;
                        // ECB with PKCS7 padding takes no IV, and TransformFinalBlock decrypts the
                        // whole buffer in one call.
                        algorithm.Mode = CipherMode.ECB;
                        algorithm.Padding = PaddingMode.PKCS7;

                        ICryptoTransform cTransform = algorithm.CreateDecryptor();
                        results = cTransform.TransformFinalBlock(encryptedBytes, 0, encryptedBytes.Length);
                        algorithm.Clear();
                        // This layer's plaintext becomes the ciphertext for the next, earlier
                        // pair.
                        encryptedBytes = results;
                    }
                }
            }

            return System.Text.Encoding.UTF8.GetString(results);
        }
    }
}
