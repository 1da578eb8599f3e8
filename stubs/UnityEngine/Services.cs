// Stand-in for the Unity engine: Application, Time, Screen, Debug, PlayerPrefs (kept in a file in
// persistentDataPath) and Resources (read from the project's Resources/ folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum SystemLanguage { English, Japanese }

	public static class Application
	{
		/// <summary>The app's data folder: the player's --data folder.</summary>
		public static string persistentDataPath { get; set; }
		public static bool isEditor => false;
		public static int targetFrameRate { get; set; }
		public static SystemLanguage systemLanguage =>
			(Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ja") ? SystemLanguage.Japanese : SystemLanguage.English;
		/// <summary>There is no browser here: the URL is printed.</summary>
		public static void OpenURL(string url) => Console.WriteLine("[browser] open " + url);
	}

	public static class Time
	{
		/// <summary>
		/// This is fixed at one sixtieth of a second per frame; Unity reports the measured time of
		/// the last frame.
		/// </summary>
		public static float deltaTime => 1f / 60f;
		public static float time { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>
		/// Width and height are fixed here; Unity reports the real display's size.
		/// </summary>
		public static int width => 750;
		public static int height => 1334;
	}

	public class Logger
	{
		public bool logEnabled { get; set; } = true;
	}

	public static class Debug
	{
		public static Logger unityLogger { get; } = new Logger();
		public static void Log(object message) { if (unityLogger.logEnabled) Console.WriteLine("[log] " + message); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		internal static void Reset() => values = null;
		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (var line in File.ReadAllLines(FilePath))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[line.Substring(0, tab)] = Uri.UnescapeDataString(line.Substring(tab + 1));
					}
				return values;
			}
		}
		static void Set(string key, string value)
		{
			Values[key] = value;
			Directory.CreateDirectory(Application.persistentDataPath);
			// The whole file is rewritten on every Set. Unity keeps changes in memory until
			// PlayerPrefs.Save or quitting.
			File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + Uri.EscapeDataString(p.Value)));
		}
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value.ToString());
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) ? v : defaultValue;
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
		public string text => System.Text.Encoding.UTF8.GetString(bytes);
	}

	public static class Resources
	{
		/// <summary>The folder that holds Resources/ (the project's root); found upwards from the program's folder.</summary>
		public static string Root { get; set; } = FindRoot();
		static string FindRoot()
		{
			for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) return d.FullName;
			return AppContext.BaseDirectory;
		}
		public static Object Load(string path, Type systemTypeInstance)
		{
			// The requested type is ignored. Only a .bytes file is found, and it always comes back
			// as a TextAsset; Unity loads an asset of the requested type.
			string file = Path.Combine(Root, "Resources", path + ".bytes");
			if (!File.Exists(file)) return null;
			return new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
		}
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
	}
}
