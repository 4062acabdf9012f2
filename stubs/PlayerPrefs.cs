// Stand-in for Unity's PlayerPrefs, written for this project: the keys live in one text file (a line each, key and
// value split by a tab), read at the first use and written on each change.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string file = "PlayerPrefs.txt";
		static Dictionary<string, string> values;

		// The file that holds the keys; pointing it elsewhere reads that file anew.
		public static string path
		{
			get => file;
			set
			{
				file = value;
				values = null;
			}
		}

		static Dictionary<string, string> Values()
		{
			if (values == null)
			{
				values = new Dictionary<string, string>();
				if (File.Exists(file))
				{
					foreach (string line in File.ReadAllLines(file))
					{
						string[] pair = line.Split('\t', 2);
						values[pair[0]] = pair.Length > 1 ? pair[1] : "";
					}
				}
			}
			return values;
		}

		static void Save() => File.WriteAllLines(file, values.Select(pair => pair.Key + "\t" + pair.Value));

		public static bool HasKey(string key) => Values().ContainsKey(key);

		public static string GetString(string key) => Values().TryGetValue(key, out string value) ? value : "";

		public static int GetInt(string key) => int.TryParse(GetString(key), out int value) ? value : 0;

		public static void SetString(string key, string value)
		{
			Values()[key] = value;
			// Written to disk at once in this stub; Unity writes on quit or PlayerPrefs.Save.
			Save();
		}

		public static void SetInt(string key, int value) => SetString(key, value.ToString());

		public static void DeleteKey(string key)
		{
			Values().Remove(key);
			Save();
		}
	}
}
