// Stand-in for Unity's engine: Application, PlayerPrefs (kept in a file under the data folder),
// Resources (blank placeholders for art, text from the shipped Resources folder), WWW (a real
// HTTP GET), Debug and the coroutine yield types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum SystemLanguage { English, Turkish, German, French, Spanish, Italian, Portuguese, Russian, Arabic, Japanese, Chinese, Unknown }

	public static class Application
	{
		internal static string dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "coin-board-game");

		public static string persistentDataPath { get { Directory.CreateDirectory(dataPath); return dataPath; } }
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";

		public static SystemLanguage systemLanguage
		{
			get
			{
				// Taken from the process's UI culture: the two-letter code de matches German
				// through the neutral culture whose English name is German; a language not in this
				// enum gives Unknown.
				string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
				foreach (SystemLanguage l in Enum.GetValues(typeof(SystemLanguage)))
					if (l != SystemLanguage.Unknown && CultureInfo.GetCultures(CultureTypes.NeutralCultures)
						.Any(c => c.EnglishName == l.ToString() && c.TwoLetterISOLanguageName == code)) return l;
				return SystemLanguage.Unknown;
			}
		}

		public static void LoadLevel(string name) { Host.pendingScene = name; }
		public static void LoadLevel(int index) { Host.pendingScene = Host.buildOrder[index]; }

		// No browser here: the address is kept for the host to read.
		public static void OpenURL(string url) { Host.openedUrls.Add(url); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				return values;
			}
		}

		internal static void Forget() { values = null; }

		static void Set(string key, string value)
		{
			Values[key] = value;
			File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
		}

		static string Get(string key, string prefix)
		{
			return Values.TryGetValue(key, out string v) && v.StartsWith(prefix) ? v.Substring(prefix.Length) : null;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) File.WriteAllText(FilePath, JsonSerializer.Serialize(values)); }
		/// <summary>
		/// Empty: Set and DeleteKey already write the file at once.
		/// </summary>
		public static void Save() { }

		public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
		public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }
		public static float GetFloat(string key, float defaultValue = 0f) { string v = Get(key, "f:"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (typeof(T) == typeof(TextAsset))
				return file == null ? null : (T)(Object)new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			// Any other type gives a blank object named after the path even when no file exists,
			// where Unity gives null.
			var blank = (T)Activator.CreateInstance(typeof(T), true);
			blank.name = Path.GetFileName(path);
			return blank;
		}
	}

	public class YieldInstruction { }

	public class Coroutine : YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<HttpResponseMessage> request;
		string body, failure;

		public WWW(string url)
		{
			request = client.GetAsync(Host.urlRewrite == null ? url : Host.urlRewrite(url));
		}

		public bool isDone { get { return request.IsCompleted; } }

		/// <summary>
		/// Reading text or error waits for the response and blocks the caller; on failure text is
		/// empty and error holds the status or exception message.
		/// </summary>
		public string text { get { Finish(); return body ?? ""; } }

		public string error { get { Finish(); return failure; } }

		void Finish()
		{
			if (body != null || failure != null) return;
			try
			{
				HttpResponseMessage response = request.GetAwaiter().GetResult();
				if (response.IsSuccessStatusCode) body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				else failure = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				failure = e.GetBaseException().Message;
			}
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Always true here.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Host.log.Add(message?.ToString()); }
		public static void LogError(object message) { Host.log.Add(message?.ToString()); Console.Error.WriteLine(message); }
		public static void LogException(Exception exception) { Host.errors.Add(exception); Console.Error.WriteLine(exception); }
	}
}
