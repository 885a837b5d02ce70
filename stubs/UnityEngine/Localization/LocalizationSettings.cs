// Stands in for UnityEngine.Localization.Settings.LocalizationSettings and its string database: the strings come
// from Data/strings.json ({ "Table": { "Key": "Text" } }) next to the program; arguments fill {0}, {1}...;
// an entry that isn't there gives its key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization.Settings
{
	public class LocalizedStringDatabase
	{
		private Dictionary<string, Dictionary<string, string>> tables;

		public string GetLocalizedString(TableReference tableReference, TableEntryReference tableEntryReference, IList<object> arguments = null)
		{
			if (tables == null)
			{
				string path = Path.Combine(AppContext.BaseDirectory, "Data", "strings.json");
				tables = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path));
			}
			if (!tables.TryGetValue(tableReference.name, out Dictionary<string, string> table)
				|| !table.TryGetValue(tableEntryReference.key, out string text))
				return tableEntryReference.key;
			return arguments == null ? text : string.Format(text, arguments.ToArray());
		}
	}

	public static class LocalizationSettings
	{
		public static LocalizedStringDatabase StringDatabase { get; } = new LocalizedStringDatabase();
	}
}
