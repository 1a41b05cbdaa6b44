// Stand-in for the game's PHP server: JSON building, checksums and the auth-layer cipher, made the way the
// LansaRen client makes them (HMAC-MD5 as lower-case hex; Rijndael with a 256-bit block, CBC, PKCS7, Base64).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

namespace GameServer
{
    /// <summary>An error the server answers with its code, in the innermost layer of the request.</summary>
    public class ApiError : Exception
    {
        public readonly int Code;

        public ApiError(int code) : base("error " + code)
        {
            Code = code;
        }
    }

    internal static class J
    {
        /// <summary>An object from name/value pairs: string, int, long (as int), bool, DateTime ({"sec":n}), JSONObject.</summary>
        public static JSONObject Obj(params object[] pairs)
        {
            JSONObject o = new JSONObject(JSONObject.Type.OBJECT);
            for (int i = 0; i < pairs.Length; i += 2)
            {
                Add(o, (string)pairs[i], pairs[i + 1]);
            }
            return o;
        }

        public static void Add(JSONObject o, string name, object value)
        {
            if (value is JSONObject) o.AddField(name, (JSONObject)value);
            else if (value is string) o.AddField(name, (string)value);
            else if (value is int) o.AddField(name, (int)value);
            else if (value is long) o.AddField(name, (int)Math.Min(int.MaxValue, (long)value));
            else if (value is bool) o.AddField(name, (bool)value);
            else if (value is DateTime) o.AddField(name, Obj("sec", Unix((DateTime)value)));
            else if (value == null) o.AddField(name, (string)null);
            else throw new ArgumentException("unsupported JSON value " + value.GetType());
        }

        public static JSONObject Arr(IEnumerable<JSONObject> items)
        {
            JSONObject a = new JSONObject(JSONObject.Type.ARRAY);
            foreach (JSONObject item in items) a.Add(item);
            return a;
        }

        public static JSONObject Strs(IEnumerable<string> items)
        {
            JSONObject a = new JSONObject(JSONObject.Type.ARRAY);
            foreach (string item in items) a.Add(item);
            return a;
        }

        public static JSONObject Bools(IEnumerable<bool> items)
        {
            JSONObject a = new JSONObject(JSONObject.Type.ARRAY);
            foreach (bool item in items) a.Add(new JSONObject(JSONObject.Type.BOOL) { b = item });
            return a;
        }

        public static int Unix(DateTime utc)
        {
            return (int)(utc - DateTime.UnixEpoch).TotalSeconds;
        }

        /// <summary>The date text the client reads with Convert.ToDateTime.</summary>
        public static string Date(DateTime utc)
        {
            return utc.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }

        public static string Str(JSONObject o, string name)
        {
            JSONObject v = o == null ? null : o.GetField(name);
            if (v == null || v.IsNull) return null;
            return v.type == JSONObject.Type.STRING ? v.str : v.ToString();
        }

        /// <summary>A required string field; missing or empty gives error 1001.</summary>
        public static string Need(JSONObject o, string name)
        {
            string s = Str(o, name);
            if (string.IsNullOrEmpty(s)) throw new ApiError(1001);
            return s;
        }

        public static int Int(JSONObject o, string name, int fallback)
        {
            JSONObject v = o == null ? null : o.GetField(name);
            if (v == null) return fallback;
            if (v.type == JSONObject.Type.INT) return v.iVal;
            if (v.type == JSONObject.Type.DECIMAL) return (int)v.n;
            int parsed;
            return v.type == JSONObject.Type.STRING && int.TryParse(v.str, out parsed) ? parsed : fallback;
        }

        /// <summary>A copy of a catalogue entry (so answers never share nodes with the catalogue).</summary>
        public static JSONObject Copy(JSONObject o)
        {
            return new JSONObject(o.ToString());
        }
    }

    internal static class Crypto
    {
        public static string Checksum(string data, string key, string method)
        {
            switch (method)
            {
                default:
                case "md5":
                    using (HMACMD5 hmac = new HMACMD5(Encoding.UTF8.GetBytes(key ?? string.Empty)))
                    {
                        return Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(data))).ToLowerInvariant();
                    }
            }
        }

        public static string NewId(int bytes)
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();
        }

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
