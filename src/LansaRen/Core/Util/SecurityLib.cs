using System;
using System.Text;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

namespace LansaRen.Core.Util
{
    /// <summary>
    /// Encryption of the auth layer: Rijndael with a 256-bit block in CBC mode with PKCS7 padding,
    /// keyed by the UTF-8 bytes of the key (16, 24 or 32 bytes) and of the 32-byte IV. Both
    /// methods return null when the key, the IV or the input does not fit.
    /// </summary>
    public static class SecurityLib
    {
        public static string EncryptRJ256(string key, string iv, string text)
        {
            try
            {
                return Convert.ToBase64String(Process(true, key, iv, Encoding.UTF8.GetBytes(text)));
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string DecryptRJ256(string key, string iv, string base64)
        {
            try
            {
                return Encoding.UTF8.GetString(Process(false, key, iv, Convert.FromBase64String(base64)));
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static byte[] Process(bool encrypt, string key, string iv, byte[] input)
        {
            PaddedBufferedBlockCipher cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new RijndaelEngine(256)), new Pkcs7Padding());
            cipher.Init(encrypt, new ParametersWithIV(new KeyParameter(Encoding.UTF8.GetBytes(key)), Encoding.UTF8.GetBytes(iv)));
            return cipher.DoFinal(input);
        }
    }
}
