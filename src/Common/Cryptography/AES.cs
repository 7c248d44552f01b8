/*
 * Encrypts and decrypts strings or bytes with Rijndael under the settings in AESConfig. The key is
 * either derived from Password and the SALT bytes with Rfc2898, or taken as Password's UTF-8
 * bytes. A 256-bit BlockSize sends the work to Rijndael256 through BouncyCastle, and any other
 * size goes through RijndaelManaged with the config's Mode and Padding. With RandomIV, a fresh IV
 * is put in front of the ciphertext and decryption reads it back from there; otherwise the fixed
 * IVBytes is used both ways. The string methods add UTF-8 and Base64 on top.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;

namespace Common.Cryptography
{
    public static class AES
    {
        /// <summary>
        /// The constructor applies UseConfig2. IV and SALT must be set through their properties so
        /// the byte arrays stay in step with the strings.
        /// </summary>
        public class AESConfig
        {
            public bool RandomIV;
            private string iv;
            private string salt;
            public string Password;
            public int BlockSize;
            public int KeySizeInBytes;
            public CipherMode Mode;
            public PaddingMode Padding;
            private byte[] _saltBytes;
            private byte[] _initVectorBytes;
            public bool UseRfc2898 = true;

            public AESConfig()
            {
                UseConfig2();
            }

            public string IV
            {
                set
                {
                    iv = value;
                    // The IV's UTF-8 byte count must equal the block size in bytes, which is 16
                    // for a 128-bit block.
                    _initVectorBytes = Encoding.UTF8.GetBytes(iv);
                }

                get { return iv; }
            }

            public string SALT
            {
                set
                {
                    salt = value;
                    _saltBytes = Encoding.UTF8.GetBytes(salt);
                }

                get { return salt; }
            }

            public byte[] IVBytes
            {
                get { return _initVectorBytes; }
            }

            public byte[] SALTBytes
            {
                get { return _saltBytes; }
            }

            /// <summary>
            /// ANDROID
            /// </summary>
            /// <param name="key"></param>
            public void UseConfig1(string key)
            {
                UseRfc2898 = false;
                RandomIV = true;
                Password = key;
                // KeySizeInBytes counts characters, while the key is Password's UTF-8 bytes; with
                // Rfc2898 off, the cipher code does not read it.
                KeySizeInBytes = Password.Length;
                // A 256-bit block routes both directions to Rijndael256, where Mode and Padding
                // are not consulted.
                BlockSize = 256;
                Mode = CipherMode.CBC;
                Padding = PaddingMode.Zeros;
            }

            /// <summary>
            /// IOS
            /// </summary>
            public void UseConfig2()
            {
                UseRfc2898 = true;
                RandomIV = false;
                IV = "IV_PLACEHOLDER__";
                SALT = "SALT_PLACEHOLDER";
                BlockSize = 128;
                // A 32-byte derived key with a 128-bit block means AES-256 in CBC with PKCS7
                // padding and a fixed IV.
                KeySizeInBytes = 32;
                Mode = CipherMode.CBC;
                Padding = PaddingMode.PKCS7;
            }
        }

        public static string Encrypt(string plainText, AESConfig config)
        {
            return Convert.ToBase64String(EncryptToBytes(plainText, config));
        }

        public static byte[] EncryptToBytes(string plainText, AESConfig config)
        {
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            return EncryptToBytes(plainTextBytes, config);
        }

        public static byte[] EncryptToBytes(byte[] plainTextBytes, AESConfig config)
        {
            // The (string, byte[]) Rfc2898DeriveBytes constructor runs 1000 iterations with
            // HMAC-SHA1 and throws for a salt under 8 bytes. Without Rfc2898, the password bytes
            // are the key as they stand.
            var keyBytes = config.UseRfc2898
                ? new Rfc2898DeriveBytes(config.Password, config.SALTBytes).GetBytes(config.KeySizeInBytes)
                : Encoding.UTF8.GetBytes(config.Password);
            if (config.BlockSize == 256)
                return Rijndael256(true, keyBytes, config, plainTextBytes);
            using (var symmetricKey = new RijndaelManaged())
            {
                symmetricKey.Mode = config.Mode;
                symmetricKey.BlockSize = config.BlockSize;
                symmetricKey.Key = keyBytes;
                symmetricKey.Padding = config.Padding;
                if (config.RandomIV)
                {
                    symmetricKey.GenerateIV();
                }
                else
                {
                    symmetricKey.IV = config.IVBytes;
                }
                using (var encryptor = symmetricKey.CreateEncryptor())
                {
                    using (var memoryStream = new MemoryStream())
                    {
                        using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                        {
                            if (config.RandomIV)
                            {
                                // Written straight into the memory stream before any cipher
                                // output, so the result is IV then ciphertext. 16 plaintext bytes
                                // give 16 IV bytes plus 32 cipher bytes, because PKCS7 adds a
                                // whole block to input that fills whole blocks.
                                memoryStream.Write(symmetricKey.IV, 0, symmetricKey.IV.Length);
                            }
                            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                            // Writes the final padded block; the array is read only after this, so
                            // it includes that block.
                            cryptoStream.FlushFinalBlock();
                            byte[] cipherTextBytes = memoryStream.ToArray();
                            return cipherTextBytes;
                        }
                    }
                }
            }
        }

        public static string Decrypt(string cipherText, AESConfig config)
        {
            // Turns spaces back into '+', the Base64 character that URL or form decoding turns
            // into a space.
            var encryptedData = Convert.FromBase64String(cipherText.Replace(' ', '+'));
            // Strips the zeros left by zero padding, which also removes any genuine trailing NUL
            // characters.
            return Decrypt(encryptedData, config).TrimEnd('\0');
        }

        public static string Decrypt(byte[] cipherTextBytes, AESConfig config)
        {
            var decryptedData = new byte[cipherTextBytes.Length];
            var decryptedLength = DecryptToBytes(cipherTextBytes, decryptedData, config);
            return Encoding.UTF8.GetString(decryptedData, 0, decryptedLength);
        }

        public static byte[] DecryptToBytes(byte[] cipherTextBytes, AESConfig config)
        {
            var decryptedData = new byte[cipherTextBytes.Length];
            var decryptedLength = DecryptToBytes(cipherTextBytes, decryptedData, config);
            var result = new byte[decryptedLength];
            Array.Copy(decryptedData, result, decryptedLength);
            return result;
        }

        public static int DecryptToBytes(byte[] cipherTextBytes, byte[] plainTextBytes, AESConfig config)
        {
            int keySize = config.KeySizeInBytes;
            var keyBytes = config.UseRfc2898
                ? new Rfc2898DeriveBytes(config.Password, config.SALTBytes).GetBytes(keySize)
                : Encoding.UTF8.GetBytes(config.Password);
            if (config.BlockSize == 256)
            {
                var plain = Rijndael256(false, keyBytes, config, cipherTextBytes);
                plain.CopyTo(plainTextBytes, 0);
                return plain.Length;
            }
            using (var symmetricKey = new RijndaelManaged())
            {
                symmetricKey.Mode = config.Mode;
                symmetricKey.BlockSize = config.BlockSize;
                symmetricKey.Key = keyBytes;
                symmetricKey.Padding = config.Padding;
                if (config.RandomIV)
                {
                    var ivBytes = new byte[symmetricKey.IV.Length];
                    // The IV is the input's first block, and IV.Length is the block size in bytes.
                    Array.Copy(cipherTextBytes, ivBytes, ivBytes.Length);
                    symmetricKey.IV = ivBytes;
                }
                else
                {
                    symmetricKey.IV = config.IVBytes;
                }
                using (var decryptor = symmetricKey.CreateDecryptor())
                {
                    using (var memoryStream = new MemoryStream(cipherTextBytes))
                    {
                        using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                        {
                            if (config.RandomIV)
                            {
                                // The stream decrypts from the start, IV included. In CBC the
                                // first real block chains off the IV bytes as its previous
                                // ciphertext block, so only this first decrypted block is
                                // meaningless, and reading it into a scratch array drops it.
                                cryptoStream.Read(new byte[symmetricKey.IV.Length], 0, symmetricKey.IV.Length);
                            }
                            // With throwOnEndOfStream false, ReadAtLeast reads until the buffer is
                            // full or the stream ends; the plaintext never exceeds the buffer, so
                            // this is the full decrypted count.
                            var decryptedByteCount = cryptoStream.ReadAtLeast(plainTextBytes, plainTextBytes.Length, false);
                            return decryptedByteCount;
                        }
                    }
                }
            }
        }

        // .NET refuses Rijndael's 256-bit block, so BouncyCastle's does it: CBC with zero padding, and
        // a random IV written before the text.
        static byte[] Rijndael256(bool encrypt, byte[] key, AESConfig config, byte[] data)
        {
            // The 256-bit block means a 32-byte IV. Decryption with RandomIV takes it from the
            // first 32 bytes and starts after them, and a fixed IVBytes must also be 32 bytes.
            int skip = !encrypt && config.RandomIV ? 32 : 0;
            byte[] iv = !config.RandomIV ? config.IVBytes : encrypt ? RandomNumberGenerator.GetBytes(32) : data[..32];
            var cipher = new BufferedBlockCipher(new CbcBlockCipher(new RijndaelEngine(256)));
            cipher.Init(encrypt, new ParametersWithIV(new KeyParameter(key), iv));
            if (encrypt)
                Array.Resize(ref data, (data.Length + 31) / 32 * 32);
            byte[] output = cipher.DoFinal(data, skip, data.Length - skip);
            // The IV is prepended only when it is random, so fixed-IV output is the ciphertext
            // alone.
            return encrypt && config.RandomIV ? [.. iv, .. output] : output;
        }
    }
}
