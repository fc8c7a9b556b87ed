// Stand-in for the Anti-Cheat Toolkit plug-in: ObscuredPrefs keeps each value in UnityEngine.PlayerPrefs
// under its own key, as text XOR-masked with a key-derived stream and base64-encoded.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }

        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static int GetInt(string key)
        {
            return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : 0;
        }

        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static float GetFloat(string key) { return ParseFloat(Get(key)); }

        public static void SetBool(string key, bool value) { Set(key, value ? "1" : "0"); }
        public static bool GetBool(string key) { return Get(key) == "1"; }

        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static string GetString(string key) { return Get(key) ?? ""; }

        public static void SetVector2(string key, Vector2 value) { Set(key, value.x.ToString("R", CultureInfo.InvariantCulture) + ";" + value.y.ToString("R", CultureInfo.InvariantCulture)); }
        public static Vector2 GetVector2(string key)
        {
            string[] parts = (Get(key) ?? "").Split(';');
            return parts.Length == 2 ? new Vector2(ParseFloat(parts[0]), ParseFloat(parts[1])) : new Vector2(0f, 0f);
        }

        private static float ParseFloat(string text)
        {
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : 0f;
        }

        private static void Set(string key, string plain)
        {
            PlayerPrefs.SetString(key, Convert.ToBase64String(Mask(key, Encoding.UTF8.GetBytes(plain))));
        }

        // The plain text of the key, or null when it is missing or not written by ObscuredPrefs.
        private static string Get(string key)
        {
            if (!PlayerPrefs.HasKey(key)) return null;
            try { return Encoding.UTF8.GetString(Mask(key, Convert.FromBase64String(PlayerPrefs.GetString(key)))); }
            catch (FormatException) { return null; }
        }

        // XORs the bytes with a stream seeded by a hash of the key (the same call encodes and decodes).
        private static byte[] Mask(string key, byte[] data)
        {
            uint state = 2166136261;
            foreach (char c in key) state = (state ^ c) * 16777619;
            for (int i = 0; i < data.Length; i++)
            {
                state = state * 1103515245 + 12345;
                data[i] ^= (byte)(state >> 16);
            }
            return data;
        }
    }
}
