// Stand-in for UnityEngine (CoreModule): PlayerPrefs, kept in a JSON file.
// The file is $PLAYERPREFS_PATH, or PlayerPrefs.json in the current directory. It is read on
// first use (and again if the variable later names another file) and rewritten after every
// Set/Delete, so a killed host loses nothing. In the file ints are JSON integers, floats always
// carry a decimal point or exponent, strings are JSON strings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error) { }
    }

    public static class PlayerPrefs
    {
        static readonly object s_Lock = new object();
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        static string s_LoadedPath;

        static string CurrentPath()
        {
            string p = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
            if (string.IsNullOrEmpty(p)) p = "PlayerPrefs.json";
            return Path.GetFullPath(p);
        }

        // Called under the lock before every access.
        static void EnsureLoaded()
        {
            string path = CurrentPath();
            if (path == s_LoadedPath) return;
            s_Values.Clear();
            s_LoadedPath = path;
            if (!File.Exists(path)) return;
            try
            {
                string text = File.ReadAllText(path);
                if (string.IsNullOrWhiteSpace(text)) return;
                using var doc = JsonDocument.Parse(text, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
                if (doc.RootElement.ValueKind != JsonValueKind.Object) return;
                foreach (var prop in doc.RootElement.EnumerateObject())
                {
                    var v = prop.Value;
                    switch (v.ValueKind)
                    {
                        case JsonValueKind.String:
                            s_Values[prop.Name] = v.GetString();
                            break;
                        case JsonValueKind.Number:
                            string raw = v.GetRawText();
                            // An integer too large for an int is loaded as a float, so GetInt on
                            // that key returns its default value while GetFloat returns the
                            // number.
                            if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && v.TryGetInt32(out int i)) s_Values[prop.Name] = i;
                            else s_Values[prop.Name] = (float)v.GetDouble();
                            break;
                        case JsonValueKind.True:
                            s_Values[prop.Name] = 1;
                            break;
                        case JsonValueKind.False:
                            s_Values[prop.Name] = 0;
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // If the file is unreadable or malformed, the preferences start empty, and the
                // next Set or Delete rewrites the file from that empty set.
                Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
            }
        }

        static void Write()
        {
            string path = s_LoadedPath;
            try
            {
                string dir = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                using var ms = new MemoryStream();
                using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    w.WriteStartObject();
                    foreach (var kv in s_Values)
                    {
                        w.WritePropertyName(kv.Key);
                        switch (kv.Value)
                        {
                            case int i: w.WriteNumberValue(i); break;
                            case float f: WriteFloat(w, f); break;
                            default: w.WriteStringValue((string)kv.Value); break;
                        }
                    }
                    w.WriteEndObject();
                }
                string tmp = path + ".tmp";
                File.WriteAllBytes(tmp, ms.ToArray());
                File.Move(tmp, path, true);
            }
            catch (Exception e)
            {
                throw new PlayerPrefsException("Could not store preference value: " + e.Message);
            }
        }

        static void WriteFloat(Utf8JsonWriter w, float f)
        {
            if (float.IsNaN(f) || float.IsInfinity(f)) { w.WriteNumberValue(0.0); return; }
            string s = f.ToString("R", CultureInfo.InvariantCulture);
            if (s.IndexOfAny(new[] { '.', 'E', 'e' }) < 0) s += ".0";
            w.WriteRawValue(s);
        }

        static void Set(string key, object value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (s_Lock)
            {
                EnsureLoaded();
                s_Values[key] = value;
                Write();
            }
        }

        static bool TryGet<T>(string key, out T value)
        {
            lock (s_Lock)
            {
                EnsureLoaded();
                if (key != null && s_Values.TryGetValue(key, out object v) && v is T t) { value = t; return true; }
                value = default;
                return false;
            }
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static int GetInt(string key, int defaultValue) => TryGet(key, out int v) ? v : defaultValue;
        public static int GetInt(string key) => GetInt(key, 0);
        public static float GetFloat(string key, float defaultValue) => TryGet(key, out float v) ? v : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static string GetString(string key, string defaultValue) => TryGet(key, out string v) ? v : defaultValue;
        public static string GetString(string key) => GetString(key, "");

        public static bool HasKey(string key)
        {
            lock (s_Lock)
            {
                EnsureLoaded();
                return key != null && s_Values.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (s_Lock)
            {
                EnsureLoaded();
                if (key != null && s_Values.Remove(key)) Write();
            }
        }

        public static void DeleteAll()
        {
            lock (s_Lock)
            {
                EnsureLoaded();
                s_Values.Clear();
                Write();
            }
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                EnsureLoaded();
                Write();
            }
        }
    }
}
