// Stand-in for the Dialogue System's articy:draft support (PixelCrushers.DialogueSystem.Articy.ArticyTools), and the
// namespaces that src imports without using anything from them (ArticyFormulaParts, DialogueEditor, UnityGUI).
using System.Collections.Generic;

namespace PixelCrushers.DialogueSystem.Articy
{
	public static class ArticyTools
	{
		// For each variable set ("Common" of "Common.X") a Lua table whose fields read and write Variable["Common.X"],
		// so that Lua code can say Common.X.
		public static void InitializeLuaSubtables()
		{
			var database = DialogueManager.MasterDatabase;
			if (database == null) return;
			var sets = new HashSet<string>();
			foreach (var variable in database.variables)
			{
				var name = variable.Name;
				int dot = name.IndexOf('.');
				if (dot > 0) sets.Add(name.Substring(0, dot));
			}
			foreach (var set in sets)
			{
				Lua.Run("if " + set + " == nil then " + set + " = setmetatable({}, { " +
					"__index = function(t, k) return Variable['" + set + ".' .. k] end, " +
					"__newindex = function(t, k, v) Variable['" + set + ".' .. k] = v end }) end", false, true);
			}
		}
	}
}

namespace PixelCrushers.DialogueSystem.ArticyFormulaParts
{
	internal static class NamespacePlaceholder { }
}

namespace PixelCrushers.DialogueSystem.DialogueEditor
{
	internal static class NamespacePlaceholder { }
}

namespace PixelCrushers.DialogueSystem.UnityGUI
{
	internal static class NamespacePlaceholder { }
}
