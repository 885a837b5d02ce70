/*
 * Exposes three lookups to Dialogue System Lua: localized strings by table and entry, an item's
 * DisplayName field, and a rich-text checkbox sprite chosen from a Lua boolean variable.
 * Registration happens in Awake and is undone in OnDestroy, so the functions exist only while this
 * component lives.
 */
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.Articy;

namespace Global
{
	public class GameStrings : MonoBehaviour
	{
		// Bind Locale.LookupString to Lua so it can be used in tooltips and UI elements
		void Awake()
		{
			LuaHelper.Register("GameString", this, "LookupString");
			LuaHelper.Register("DisplayName", this);
			LuaHelper.Register("Checkbox", this);
		}
		void OnDestroy()
		{
			LuaHelper.Unregister("GameString");
			LuaHelper.Unregister("DisplayName");
			LuaHelper.Unregister("Checkbox");
		}

		public string LookupString(string tableName, string fieldName)
		{
			return LocalizationSettings.StringDatabase.GetLocalizedString((TableReference)tableName, (TableEntryReference)fieldName);
		}

		public string DisplayName(string itemName)
		{
			Item item = DialogueManager.MasterDatabase.GetItem(itemName);
			// An unknown item yields an empty string rather than null.
			return item == null ? "" : item.LookupValue("DisplayName");
		}

		public string Checkbox(string boolVarName)
		{
			return DialogueLua.GetVariable(boolVarName).AsBool ? "<sprite=\"GlyphBASE\" name=\"Checked\">" : "<sprite=\"GlyphBASE\" name=\"Unchecked\">";
		}
	}
}
