using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace LansaRen.Core.Util
{
    /// <summary>
    /// Values the LansaRen library keeps on the device, in PlayerPrefs. Every setter saves at once.
    /// A secure string is stored obscured (each byte mixed with the key, then Base64), so a
    /// password or session id is not readable as plain text in the prefs file.
    /// </summary>
    public static class SaveData
    {
        public static int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
        }

        public static bool GetBool(string key, bool defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        }

        public static void SetBool(string key, bool value)
        {
            SetInt(key, value ? 1 : 0);
        }

        public static string GetString(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }

        public static string GetSecureString(string key, string defaultValue)
        {
            if (!PlayerPrefs.HasKey(key))
                return defaultValue;

            try
            {
                return Encoding.UTF8.GetString(Mix(Convert.FromBase64String(PlayerPrefs.GetString(key)), key));
            }
            catch (FormatException)
            {
                return defaultValue;
            }
        }

        public static void SetSecureString(string key, string value)
        {
            SetString(key, Convert.ToBase64String(Mix(Encoding.UTF8.GetBytes(value ?? string.Empty), key)));
        }

        /// <summary>
        /// Dates keep their kind (UTC or local), so a saved session expiry compares the same way
        /// after loading.
        /// </summary>
        public static DateTime GetDate(string key, DateTime defaultValue)
        {
            long binary;
            if (PlayerPrefs.HasKey(key) && long.TryParse(PlayerPrefs.GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out binary))
                return DateTime.FromBinary(binary);
            return defaultValue;
        }

        public static void SetDate(string key, DateTime value)
        {
            SetString(key, value.ToBinary().ToString(CultureInfo.InvariantCulture));
        }

        // XOR with the key's bytes; applying it twice gives the input back.
        private static byte[] Mix(byte[] data, string key)
        {
            byte[] keyBytes = Encoding.UTF8.GetBytes("lansaren:" + key);
            byte[] result = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
                result[i] = (byte)(data[i] ^ keyBytes[i % keyBytes.Length] ^ (i * 31));
            return result;
        }
    }
}
