/*
 * Hashes a string with MD5 into lowercase hex, and checks a string against a given hex hash with a
 * case-insensitive comparison.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

namespace TarotAR
{
    public class FileMD5 : MonoBehaviour
    {

        void Start()
        {

        }

        void Update()
        {

        }
        public String getMd5Hash(String input)
        {
            using MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
            // The input is encoded with Encoding.Default before hashing, so a hash matches only
            // when it was produced from the same bytes.
            byte[] data = md5Hasher.ComputeHash(System.Text.Encoding.Default.GetBytes(input));
            System.Text.StringBuilder sBuilder = new System.Text.StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                // "x2" writes each of the 16 bytes as two lowercase hex digits, giving 32
                // characters; this differs from DownloadModel.CheckMD5, which returns Base64.
                sBuilder.Append(data[i].ToString("x2"));
            }
            return sBuilder.ToString();

        }

        // Verify a hash against a string. 
        public bool verifyMd5Hash(String input, String hash)
        {
            // Hash the input. 
            string hashOfInput = getMd5Hash(input);
            // Create a StringComparer an compare the hashes. 
            StringComparer comparer = StringComparer.OrdinalIgnoreCase;
            // OrdinalIgnoreCase lets an uppercase hex hash match the lowercase output.
            if (0 == comparer.Compare(hashOfInput, hash))
                return true;
            else
                return false;
        }
    }
}
