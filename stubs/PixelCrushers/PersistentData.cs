// Stand-in for the Dialogue System's own save of its Lua state (PixelCrushers.DialogueSystem.PersistentDataManager,
// DialogueSystemSaver): the variables written out as Lua code and run again to restore them.
using System.Globalization;
using System.Text;
using MoonSharp.Interpreter;

namespace PixelCrushers.DialogueSystem
{
	public static class PersistentDataManager
	{
		static string recorded;

		// Keeps the current variables; Apply puts them back.
		public static void Record()
		{
			recorded = GetSaveData();
		}

		public static void Apply()
		{
			if (recorded != null) ApplySaveData(recorded);
		}

		public static string GetSaveData()
		{
			var sb = new StringBuilder();
			foreach (var pair in Lua.environment.Globals.Get("Variable").Table.Pairs)
			{
				if (pair.Key.Type != DataType.String) continue;
				var value = pair.Value;
				string lua;
				if (value.Type == DataType.Boolean) lua = value.Boolean ? "true" : "false";
				else if (value.Type == DataType.Number) lua = value.Number.ToString("R", CultureInfo.InvariantCulture);
				else if (value.Type == DataType.String) lua = Quote(value.String);
				else continue;
				sb.Append("Variable[").Append(Quote(pair.Key.String)).Append("] = ").Append(lua).Append("; ");
			}
			return sb.ToString();
		}

		public static void ApplySaveData(string saveData)
		{
			Lua.Run(saveData, false, true);
		}

		static string Quote(string s)
		{
			return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r") + "\"";
		}
	}

	// The Save System's saver for the Dialogue System: its record is the Lua variables.
	public class DialogueSystemSaver : Saver
	{
		public override string RecordData()
		{
			return PersistentDataManager.GetSaveData();
		}

		public override void ApplyData(string s)
		{
			PersistentDataManager.ApplySaveData(s);
		}

		public override void OnRestartGame()
		{
			if (DialogueManager.instance != null) DialogueManager.instance.ResetDatabase();
		}
	}
}
