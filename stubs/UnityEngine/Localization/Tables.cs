// Stands in for UnityEngine.Localization.Tables.TableReference and TableEntryReference: a string table named by
// its name, and an entry named by its key.
namespace UnityEngine.Localization.Tables
{
	public struct TableReference
	{
		internal string name;

		public static implicit operator TableReference(string tableName)
		{
			return new TableReference { name = tableName };
		}
	}

	public struct TableEntryReference
	{
		internal string key;

		public static implicit operator TableEntryReference(string entryKey)
		{
			return new TableEntryReference { key = entryKey };
		}
	}
}
