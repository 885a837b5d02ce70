// Stand-in for the Dialogue System's running conversation (PixelCrushers.DialogueSystem: ConversationModel,
// ConversationController, ConversationState, Subtitle, Response, CharacterInfo, FormattedText).
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
	public class FormattedText
	{
		public string text;

		// Replaces [var=Name] with the variable's value and [lua(code)] with the code's result.
		public static string ParseCode(string rawText)
		{
			if (string.IsNullOrEmpty(rawText)) return rawText ?? "";
			var text = Regex.Replace(rawText, @"\[var=([^\]]+)\]", m => DialogueLua.GetVariable(m.Groups[1].Value.Trim()).AsString);
			return Regex.Replace(text, @"\[lua\((.*?)\)\]", m => Lua.Run("return " + m.Groups[1].Value).AsString);
		}
	}

	public class CharacterInfo
	{
		public int id;
		public string nameInDatabase;
		public Transform transform;
		public bool isPlayer;
		public Sprite portrait;
		public Color panelBGColor = Color.white;
		public Color panelTextColor = Color.black;
		public float charsPerSecond = 50;
		public string voiceTextureFMODNickname;
		public float voicePitch;
		public bool showNameContainer = true;

		public CharacterInfo(Actor actor, Transform transform)
		{
			this.transform = transform;
			if (actor == null) return;
			id = actor.id;
			nameInDatabase = actor.Name;
			isPlayer = actor.IsPlayer;
			portrait = actor.GetPortraitSprite();
			panelBGColor = HexColor(actor.LookupValue("PanelColor"), panelBGColor);
			panelTextColor = HexColor(actor.LookupValue("PanelTextColor"), panelTextColor);
			if (actor.FieldExists("CharactersPerSecond")) charsPerSecond = actor.LookupFloat("CharactersPerSecond");
			voiceTextureFMODNickname = actor.LookupValue("FMODNickname");
			voicePitch = actor.LookupFloat("VoicePitch");
			showNameContainer = !string.IsNullOrEmpty(actor.LookupValue("DisplayName"));
		}

		// "#RRGGBB" or "RRGGBBAA"; anything else keeps the default.
		static Color HexColor(string hex, Color defaultColor)
		{
			hex = hex.TrimStart('#');
			uint v;
			if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, null, out v)) return defaultColor;
			if (hex.Length == 6) v = (v << 8) | 0xFF;
			return new Color(((v >> 24) & 0xFF) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
		}
	}

	public class Subtitle
	{
		public CharacterInfo speakerInfo;
		public CharacterInfo listenerInfo;
		public FormattedText formattedText;
		public string sequence;
	}

	public class Response
	{
		public FormattedText formattedText;
		public DialogueEntry destinationEntry;
		public bool enabled = true;
	}

	public class ConversationState
	{
		public Subtitle subtitle;
		public Response[] npcResponses;
		public Response[] pcResponses;

		public Response FirstNPCResponse { get { return npcResponses.Length > 0 ? npcResponses[0] : null; } }
	}

	public class ConversationModel
	{
		readonly DialogueDatabase database;
		readonly Dictionary<int, CharacterInfo> characterInfoCache = new Dictionary<int, CharacterInfo>();

		public Conversation conversation { get; private set; }

		public ConversationModel(DialogueDatabase database, Conversation conversation)
		{
			this.database = database;
			this.conversation = conversation;
		}

		public void ClearCharacterInfoCache()
		{
			characterInfoCache.Clear();
		}

		public CharacterInfo GetCharacterInfo(int actorID, Transform transform)
		{
			CharacterInfo info;
			if (!characterInfoCache.TryGetValue(actorID, out info))
			{
				info = new CharacterInfo(database.GetActor(actorID), transform);
				characterInfoCache[actorID] = info;
			}
			if (transform != null) info.transform = transform;
			return info;
		}

		public DialogueEntry startEntry
		{
			get { return conversation.dialogueEntries.Count > 0 ? conversation.dialogueEntries[0] : null; }
		}

		// Runs the entry's script, then sorts the links whose conditions pass into NPC lines and player responses.
		public ConversationState GetState(DialogueEntry entry, Transform actor, Transform conversant)
		{
			Lua.Run(entry.userScript);
			var state = new ConversationState
			{
				subtitle = new Subtitle
				{
					speakerInfo = GetCharacterInfo(entry.ActorID, Participant(entry.ActorID, actor, conversant)),
					listenerInfo = GetCharacterInfo(entry.ConversantID, Participant(entry.ConversantID, actor, conversant)),
					formattedText = new FormattedText { text = FormattedText.ParseCode(entry.DialogueText) },
					sequence = entry.Sequence
				}
			};
			var npc = new List<Response>();
			var pc = new List<Response>();
			// Every link that passes is kept, in link order, with no priority levels. The Dialogue
			// System instead keeps only the passing links of the highest priority.
			foreach (var link in entry.outgoingLinks)
			{
				var destination = database.GetDialogueEntry(link);
				if (destination == null || !Lua.IsTrue(destination.conditionsString)) continue;
				var actorOfLine = database.GetActor(destination.ActorID);
				var text = string.IsNullOrEmpty(destination.MenuText) ? destination.DialogueText : destination.MenuText;
				var response = new Response { formattedText = new FormattedText { text = FormattedText.ParseCode(text) }, destinationEntry = destination };
				if (actorOfLine != null && actorOfLine.IsPlayer) pc.Add(response);
				else npc.Add(response);
			}
			state.npcResponses = npc.ToArray();
			state.pcResponses = pc.ToArray();
			return state;
		}

		Transform Participant(int actorID, Transform actor, Transform conversant)
		{
			if (actorID == conversation.ActorID && actor != null) return actor;
			if (actorID == conversation.ConversantID && conversant != null) return conversant;
			var dbActor = database.GetActor(actorID);
			var go = dbActor == null ? null : GameObject.Find(dbActor.Name);
			return go != null ? go.transform : null;
		}
	}

	// Runs the conversation: each line's sequence plays; an NPC line goes on when its sequence ends (or, with the
	// continue button mode Always, on OnContinue), a player response menu waits for SelectResponse.
	public class ConversationController
	{
		readonly DialogueSystemController manager;
		readonly ConversationModel model;
		readonly Transform actor;
		readonly Transform conversant;
		Sequencer sequencer;
		bool waitForContinue;
		bool continued;
		bool responseMenu;

		public bool isActive { get; private set; }
		public ConversationState currentState { get; private set; }

		public ConversationController(DialogueSystemController manager, ConversationModel model, Transform actor, Transform conversant)
		{
			this.manager = manager;
			this.model = model;
			this.actor = actor;
			this.conversant = conversant;
		}

		internal void Start()
		{
			isActive = true;
			Send("OnConversationStart");
			if (model.startEntry == null) Close();
			else GotoEntry(model.startEntry);
		}

		void GotoEntry(DialogueEntry entry)
		{
			currentState = model.GetState(entry, actor, conversant);
			if (!isActive) return;
			var subtitle = currentState.subtitle;
			var text = subtitle.formattedText.text;
			bool shown = !string.IsNullOrEmpty(text) && !subtitle.speakerInfo.isPlayer;
			if (shown)
			{
				var panel = Panel();
				if (panel != null)
				{
					panel.gameObject.SetActive(true);
					panel.SetContent(subtitle);
				}
			}
			waitForContinue = shown && manager.displaySettings.subtitleSettings.continueButton == DisplaySettings.SubtitleSettings.ContinueButtonMode.Always;
			continued = false;
			responseMenu = false;
			sequencer = string.IsNullOrEmpty(subtitle.sequence) ? null
				: manager.PlaySequence(subtitle.sequence, subtitle.speakerInfo.transform, subtitle.listenerInfo.transform, Mathf.Max(2, text.Length / 30f));
		}

		StandardUISubtitlePanel Panel()
		{
			var ui = manager.displaySettings.dialogueUI;
			return ui == null ? null : ui.GetComponentInChildren<StandardUISubtitlePanel>(true);
		}

		internal void Update()
		{
			if (!isActive || responseMenu) return;
			bool sequenceDone = sequencer == null || !sequencer.IsPlaying;
			if (!continued && (waitForContinue || !sequenceDone)) return;
			if (sequencer != null && sequencer.IsPlaying) sequencer.Stop();
			var state = currentState;
			if (state.pcResponses.Length > 0)
			{
				responseMenu = true;
				Send("OnConversationResponseMenu", state.pcResponses);
			}
			else if (state.npcResponses.Length > 0) GotoEntry(state.npcResponses[0].destinationEntry);
			else Close();
		}

		// What the subtitle panel's continue button does.
		public void OnContinue()
		{
			continued = true;
		}

		// Stand-in only: the player picks a response from the menu.
		public void SelectResponse(Response response)
		{
			if (!isActive || !responseMenu) return;
			GotoEntry(response.destinationEntry);
		}

		public void Close()
		{
			if (!isActive) return;
			isActive = false;
			if (sequencer != null && sequencer.IsPlaying) sequencer.Stop();
			var panel = Panel();
			if (panel != null) panel.gameObject.SetActive(false);
			Send("OnConversationEnd");
		}

		// The actor hears about the conversant and the conversant about the actor; the manager's object and the
		// objects under it (its dialogue UI) hear about the actor.
		void Send(string message, object arg = null)
		{
			Sequencer.SendMessageTo(manager.gameObject, message, arg ?? actor, true);
			if (actor != null) Sequencer.SendMessageTo(actor.gameObject, message, arg ?? conversant, false);
			if (conversant != null && conversant != actor) Sequencer.SendMessageTo(conversant.gameObject, message, arg ?? actor, false);
		}
	}
}
