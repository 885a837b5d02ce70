// Stand-in for the Dialogue System's database types (PixelCrushers.DialogueSystem: DialogueDatabase, Asset,
// Item, Actor, Location, Variable, Conversation, DialogueEntry, Link, FieldType), loaded from a plain JSON file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace PixelCrushers.DialogueSystem
{
	/// <summary>
	/// Only three field kinds exist in this stub, while the library's FieldType also has kinds such
	/// as Localization, Files, Actor, Item and Location; a database field of any other kind cannot
	/// be given a type here.
	/// </summary>
	public enum FieldType { Text, Number, Boolean }

	[Serializable]
	public class Asset
	{
		// Named Asset.Field, not a namespace-level Field: src's own namespace Field must stay visible.
		[Serializable]
		public class Field
		{
			public string title;
			public string value;
			public FieldType type;
		}

		public int id;
		public List<Field> fields = new List<Field>();

		public string Name
		{
			get { return LookupValue("Name"); }
			set { SetValue("Name", value); }
		}

		public bool FieldExists(string title)
		{
			return fields.Exists(f => f.title == title);
		}

		public string LookupValue(string title)
		{
			var field = fields.Find(f => f.title == title);
			return field == null || field.value == null ? "" : field.value;
		}

		public int LookupInt(string title)
		{
			var value = LookupValue(title);
			int i;
			if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
			return (int)LookupFloat(title);
		}

		public float LookupFloat(string title)
		{
			float f;
			return float.TryParse(LookupValue(title), NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0;
		}

		public bool LookupBool(string title)
		{
			return string.Equals(LookupValue(title), "True", StringComparison.OrdinalIgnoreCase);
		}

		internal void SetValue(string title, string value)
		{
			var field = fields.Find(f => f.title == title);
			if (field == null) fields.Add(new Field { title = title, value = value, type = FieldType.Text });
			else field.value = value;
		}
	}

	[Serializable]
	public class Item : Asset { }

	[Serializable]
	public class Location : Asset { }

	[Serializable]
	public class Variable : Asset { }

	[Serializable]
	public class Actor : Asset
	{
		// A portrait is an Addressables sprite key and the sprite loaded for it.
		[Serializable]
		public class Portrait
		{
			public string name = "";
			public Sprite sprite;
		}

		/// <summary>
		/// The library's Actor keeps its portraits as textures and sprites held in the asset
		/// itself; in this stub each portrait is only an Addressables key, and its sprite stays
		/// null until one of the Load methods below fetches it.
		/// </summary>
		public Portrait portrait = new Portrait();
		public List<Portrait> alternatePortraits = new List<Portrait>();
		bool globalPortrait;

		public bool IsPlayer { get { return LookupBool("IsPlayer"); } }

		public Sprite GetPortraitSprite()
		{
			return portrait.sprite;
		}

		// A portrait from the global set stays loaded for the whole game.
		public void SetGlobalPortraitSprite(Sprite sprite)
		{
			portrait.sprite = sprite;
			globalPortrait = true;
		}

		public void UnloadPortraitSprite()
		{
			if (!globalPortrait) portrait.sprite = null;
		}

		public async Task LoadMainPortraitSprite()
		{
			if (portrait.sprite == null && !string.IsNullOrEmpty(portrait.name))
			{
				portrait.sprite = await Addressables.LoadAssetAsync<Sprite>(portrait.name).Task;
			}
		}

		// Portrait indices count from 1 (the main portrait); 2 and up are the alternate portraits.
		public async Task LoadAlternatePortraitAsMainAsync(int portraitIndex)
		{
			if (portraitIndex < 2 || portraitIndex - 2 >= alternatePortraits.Count)
			{
				await LoadMainPortraitSprite();
				return;
			}
			var alternate = alternatePortraits[portraitIndex - 2];
			if (alternate.sprite == null && !string.IsNullOrEmpty(alternate.name))
			{
				alternate.sprite = await Addressables.LoadAssetAsync<Sprite>(alternate.name).Task;
			}
			portrait.sprite = alternate.sprite;
		}
	}

	[Serializable]
	public class Link
	{
		public int destinationConversationID;
		public int destinationDialogueID;
	}

	[Serializable]
	public class DialogueEntry : Asset
	{
		public int conversationID;
		public List<Link> outgoingLinks = new List<Link>();

		public string Title { get { return LookupValue("Title"); } }
		public int ActorID { get { return LookupInt("Actor"); } }
		public int ConversantID { get { return LookupInt("Conversant"); } }
		public string DialogueText { get { return LookupValue("Dialogue Text"); } }
		public string MenuText { get { return LookupValue("Menu Text"); } }
		public string Sequence { get { return LookupValue("Sequence"); } }
		public string currentSequence { get { return Sequence; } }
		public string conditionsString { get { return LookupValue("Conditions"); } }
		public string userScript { get { return LookupValue("Script"); } }
	}

	[Serializable]
	public class Conversation : Asset
	{
		public List<DialogueEntry> dialogueEntries = new List<DialogueEntry>();

		public string Title { get { return LookupValue("Title"); } }
		public int ActorID { get { return LookupInt("Actor"); } }
		public int ConversantID { get { return LookupInt("Conversant"); } }
	}

	public class DialogueDatabase : ScriptableObject
	{
		public List<Actor> actors = new List<Actor>();
		public List<Item> items = new List<Item>();
		public List<Location> locations = new List<Location>();
		public List<Variable> variables = new List<Variable>();
		public List<Conversation> conversations = new List<Conversation>();

		public Item GetItem(string itemName) { return items.Find(a => a.Name == itemName); }
		public Item GetItem(int id) { return items.Find(a => a.id == id); }
		public Actor GetActor(string actorName) { return actors.Find(a => a.Name == actorName); }
		public Actor GetActor(int id) { return actors.Find(a => a.id == id); }

		// The game's form: true matches the name without regard to case.
		public Actor GetActor(string actorName, bool ignoreCase)
		{
			return ignoreCase ? actors.Find(a => string.Equals(a.Name, actorName, StringComparison.OrdinalIgnoreCase)) : GetActor(actorName);
		}

		public Conversation GetConversation(string title) { return conversations.Find(c => c.Title == title); }
		public Conversation GetConversation(int id) { return conversations.Find(c => c.id == id); }

		public DialogueEntry GetDialogueEntry(Link link)
		{
			var conversation = GetConversation(link.destinationConversationID);
			return conversation == null ? null : conversation.dialogueEntries.Find(e => e.id == link.destinationDialogueID);
		}

		// Stand-in only: the database comes from the data file instead of an asset.
		public static DialogueDatabase LoadFromFile(string path)
		{
			return LoadFromJson(File.ReadAllText(path));
		}

		// Form: { "actors": [ { "id": 1, "fields": { "Name": "Faye", "Articy Id": "0x..." }, "portrait": "key",
		// "alternatePortraits": [ "key2" ] } ], "items": [ { "id", "fields" } ], "locations": [ ... ],
		// "variables": [ { "name": "Common.X", "value": false } ], "conversations": [ { "id", "fields",
		// "entries": [ { "id": 0, "fields": { ... }, "links": [ 1, { "conversation": 2, "entry": 0 } ] } ] } ] }.
		// A field value given as a JSON string is Text, a number is Number, true/false is Boolean.
		public static DialogueDatabase LoadFromJson(string json)
		{
			var db = ScriptableObject.CreateInstance<DialogueDatabase>();
			using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
			{
				var root = doc.RootElement;
				foreach (var e in Array(root, "actors"))
				{
					var actor = ReadAsset<Actor>(e);
					JsonElement p;
					if (e.TryGetProperty("portrait", out p)) actor.portrait.name = p.GetString();
					foreach (var a in Array(e, "alternatePortraits")) actor.alternatePortraits.Add(new Actor.Portrait { name = a.GetString() });
					db.actors.Add(actor);
				}
				foreach (var e in Array(root, "items")) db.items.Add(ReadAsset<Item>(e));
				foreach (var e in Array(root, "locations")) db.locations.Add(ReadAsset<Location>(e));
				int variableID = 0;
				foreach (var e in Array(root, "variables"))
				{
					var variable = ReadAsset<Variable>(e);
					variable.id = ++variableID;
					JsonElement v;
					if (e.TryGetProperty("name", out v)) variable.fields.Insert(0, new Asset.Field { title = "Name", value = v.GetString(), type = FieldType.Text });
					if (e.TryGetProperty("value", out v)) variable.fields.Add(ReadField("Initial Value", v));
					db.variables.Add(variable);
				}
				foreach (var e in Array(root, "conversations"))
				{
					var conversation = ReadAsset<Conversation>(e);
					foreach (var en in Array(e, "entries"))
					{
						var entry = ReadAsset<DialogueEntry>(en);
						entry.conversationID = conversation.id;
						foreach (var l in Array(en, "links"))
						{
							var link = new Link { destinationConversationID = conversation.id };
							if (l.ValueKind == JsonValueKind.Number) link.destinationDialogueID = l.GetInt32();
							else
							{
								link.destinationConversationID = l.GetProperty("conversation").GetInt32();
								link.destinationDialogueID = l.GetProperty("entry").GetInt32();
							}
							entry.outgoingLinks.Add(link);
						}
						conversation.dialogueEntries.Add(entry);
					}
					db.conversations.Add(conversation);
				}
			}
			return db;
		}

		static IEnumerable<JsonElement> Array(JsonElement e, string name)
		{
			JsonElement a;
			if (e.TryGetProperty(name, out a) && a.ValueKind == JsonValueKind.Array) return a.EnumerateArray();
			return new JsonElement[0];
		}

		static T ReadAsset<T>(JsonElement e) where T : Asset, new()
		{
			var asset = new T();
			JsonElement p;
			if (e.TryGetProperty("id", out p)) asset.id = p.GetInt32();
			if (e.TryGetProperty("fields", out p))
			{
				foreach (var f in p.EnumerateObject()) asset.fields.Add(ReadField(f.Name, f.Value));
			}
			return asset;
		}

		static Asset.Field ReadField(string title, JsonElement v)
		{
			switch (v.ValueKind)
			{
				case JsonValueKind.Number: return new Asset.Field { title = title, value = v.GetRawText(), type = FieldType.Number };
				case JsonValueKind.True: return new Asset.Field { title = title, value = "True", type = FieldType.Boolean };
				case JsonValueKind.False: return new Asset.Field { title = title, value = "False", type = FieldType.Boolean };
				default: return new Asset.Field { title = title, value = v.GetString(), type = FieldType.Text };
			}
		}
	}
}
