using UnityEngine;
using System.Text.RegularExpressions;

namespace Brinonor.OilHunt2.TextSource
{
	/// <summary>
	/// The game's texts by id.
	/// </summary>
	public class TextSource : ScriptableObject
	{
		static TextSource instance;

		public static TextSource Instance
		{
			get
			{
				if(instance == null)
				{
					instance = Resources.Load<TextSource>("TextSource");
				}
				return instance;
			}
		}

		public TextEntry[] entries;

		[System.Serializable]
		public class TextEntry
		{
			public string id;
			public string text;
		}

		public string GetText(string id, string defaultText)
		{
			foreach(var entry in entries)
			{
				if(entry.id == id)
				{
					return entry.text;
				}
			}

			return defaultText;
		}

		/// <summary>
		/// Replaces each {id} whose id the source holds by its text; other braces stay as they are.
		/// </summary>
		public static string ParseLocalize(string text)
		{
			return Regex.Replace(text, @"\{([^{}]+)\}", match => Instance.GetText(match.Groups[1].Value, match.Value));
		}
	}

	/// <summary>
	/// Marks a field that holds a text id.
	/// </summary>
	public class TextSourceIdAttribute : PropertyAttribute
	{
	}
}
