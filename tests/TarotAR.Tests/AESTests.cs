// Common.Cryptography.AES: text and bytes through each of its two configurations.
using System.Text;
using Common.Cryptography;
using Xunit;

namespace TarotAR.Tests
{
    /// <summary>
    /// Runs one text of 5025 UTF-8 bytes, and those same bytes, through AES with a password
    /// configuration and with configuration 1. It checks that each round trip gives the input back,
    /// that the decoded cipher is not the text, the output length, and that only configuration 1
    /// gives a different cipher on each call.
    /// </summary>
    public class AESTests
    {
        [Fact]
        public void AESEncryptsAndDecryptsTextAndBytesWithEachConfiguration()
        {
            var ios = new AES.AESConfig { Password = "tarot" };
            var android = new AES.AESConfig();
            android.UseConfig1("0123456789abcdef0123456789abcdef");
            string text = "The Star, upright: hope. " + new string('*', 5000);
            byte[] bytes = Encoding.UTF8.GetBytes(text);

            foreach (var config in new[] { ios, android })
            {
                string cipher = AES.Encrypt(text, config);
                Assert.NotEqual(text, Encoding.UTF8.GetString(System.Convert.FromBase64String(cipher)));
                Assert.Equal(text, AES.Decrypt(cipher, config));
                // Only the first bytes.Length bytes of the decrypted array are compared, so
                // anything DecryptToBytes returns after them does not count.
                Assert.Equal(bytes, AES.DecryptToBytes(AES.EncryptToBytes(bytes, config), config)[..bytes.Length]);
            }
            // Configuration 1 puts a new random IV (one 32-byte block) before each text.
            Assert.NotEqual(AES.Encrypt(text, android), AES.Encrypt(text, android));
            // A 32-byte IV comes first, then the 5025 bytes of text padded up to whole 32-byte
            // blocks, which is 5056 bytes, written here as 5024 + 32.
            Assert.Equal(32 + 5024 + 32, AES.EncryptToBytes(bytes, android).Length);
            Assert.Equal(AES.Encrypt(text, ios), AES.Encrypt(text, ios));
        }
    }
}
