// Stands in for UnityEngine.Localization.LocalizedString: a table and entry, looked up through the string database.
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization
{
	public class LocalizedString
	{
		private readonly TableReference table;
		private readonly TableEntryReference entry;

		public LocalizedString(TableReference tableReference, TableEntryReference entryReference)
		{
			table = tableReference;
			entry = entryReference;
		}

		public string GetLocalizedString()
		{
			return LocalizationSettings.StringDatabase.GetLocalizedString(table, entry);
		}
	}
}
