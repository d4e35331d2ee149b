using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Brinonor.OilHunt2
{
	/// <summary>
	/// Values by key. Persistent ones are written to one file by Save and read back when the next
	/// SaveManager is created; the others last for this run.
	/// </summary>
	public class SaveManager
	{
		readonly string path = Path.Combine(Application.persistentDataPath, "save.json");
		readonly Dictionary<string, string> saved = new Dictionary<string, string>();
		readonly Dictionary<string, string> session = new Dictionary<string, string>();

		public SaveManager()
		{
			if(File.Exists(path))
			{
				saved = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
			}
		}

		public T GetValue<T>(string key, T defaultValue, bool persistent)
		{
			string json;
			if(!(persistent ? saved : session).TryGetValue(key, out json))
			{
				return defaultValue;
			}
			return JsonSerializer.Deserialize<T>(json);
		}

		public void SetValue<T>(string key, T value, bool persistent)
		{
			(persistent ? saved : session)[key] = JsonSerializer.Serialize(value);
		}

		public void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, JsonSerializer.Serialize(saved));
		}
	}
}
