// Stand-in for the Dialogue System's manager (PixelCrushers.DialogueSystem.DialogueManager, DialogueSystemController,
// DisplaySettings, DialogueDebug, DialogueTime).
using System;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
	public static class DialogueDebug
	{
		public const string Prefix = "Dialogue System";
		public static bool logInfo = false;
		public static bool logWarnings = true;
	}

	public static class DialogueTime
	{
		// Real time, so dialogue keeps running while the game is paused with Time.timeScale.
		public static float time { get { return (float)Time.realtimeSinceStartupAsDouble; } }
	}

	[Serializable]
	public class DisplaySettings
	{
		[Serializable]
		public class SubtitleSettings
		{
			/// <summary>
			/// Only two of the library's continue button modes exist here; its other modes, such as
			/// the optional ones, are missing.
			/// </summary>
			public enum ContinueButtonMode { Never, Always }

			public ContinueButtonMode continueButton = ContinueButtonMode.Never;
		}

		// The dialogue UI: its StandardUISubtitlePanel shows the lines.
		public GameObject dialogueUI;
		public SubtitleSettings subtitleSettings = new SubtitleSettings();
	}

	public class DialogueSystemController : MonoBehaviour
	{
		public DialogueDatabase initialDatabase;
		public DisplaySettings displaySettings = new DisplaySettings();

		public DialogueDatabase masterDatabase { get; private set; }
		public ConversationModel conversationModel { get; private set; }
		public ConversationController conversationController { get; private set; }
		// Settable: the game's SetLastConversationByArticyID sets it.
		public string lastConversationStarted { get; set; }

		public bool isConversationActive { get { return conversationController != null && conversationController.isActive; } }
		public ConversationState currentConversationState { get { return isConversationActive ? conversationController.currentState : null; } }

		void Awake()
		{
			// A later controller always takes over the instance in this stub; the library's
			// controller can keep only the first instance and destroy the duplicates.
			DialogueManager.instance = this;
			masterDatabase = initialDatabase;
			DialogueLua.InitializeFromDatabase(masterDatabase);
		}

		void OnDestroy()
		{
			if (DialogueManager.instance == this) DialogueManager.instance = null;
		}

		void Update()
		{
			if (conversationController != null) conversationController.Update();
		}

		// Puts the variables back to the database's initial values (a restarted game).
		internal void ResetDatabase()
		{
			DialogueLua.InitializeFromDatabase(masterDatabase);
		}

		public Sequencer PlaySequence(string sequence, Transform speaker, Transform listener)
		{
			return PlaySequence(sequence, speaker, listener, 0);
		}

		internal Sequencer PlaySequence(string sequence, Transform speaker, Transform listener, float subtitleEnd)
		{
			var go = new GameObject("Sequencer");
			go.transform.SetParent(transform);
			var sequencer = go.AddComponent<Sequencer>();
			sequencer.PlaySequence(sequence, speaker, listener, subtitleEnd);
			return sequencer;
		}

		public void StartConversation(string title, Transform actor, Transform conversant)
		{
			var conversation = masterDatabase.GetConversation(title);
			if (conversation == null)
			{
				Debug.LogWarning(DialogueDebug.Prefix + ": Conversation '" + title + "' not found in database.");
				return;
			}
			if (isConversationActive) StopConversation();
			lastConversationStarted = title;
			conversationModel = new ConversationModel(masterDatabase, conversation);
			conversationController = new ConversationController(this, conversationModel, actor, conversant);
			conversationController.Start();
		}

		public void StopConversation()
		{
			if (isConversationActive) conversationController.Close();
		}
	}

	public static class DialogueManager
	{
		public static DialogueSystemController instance { get; internal set; }

		public static DialogueDatabase MasterDatabase { get { return instance != null ? instance.masterDatabase : null; } }
		public static bool isConversationActive { get { return instance != null && instance.isConversationActive; } }
		public static ConversationState CurrentConversationState { get { return instance != null ? instance.currentConversationState : null; } }
		public static string LastConversationStarted { get { return instance != null ? instance.lastConversationStarted : null; } }
		public static ConversationController ConversationController { get { return instance != null ? instance.conversationController : null; } }
		public static DisplaySettings displaySettings { get { return instance != null ? instance.displaySettings : null; } }

		public static Sequencer PlaySequence(string sequence)
		{
			return PlaySequence(sequence, null, null);
		}

		public static Sequencer PlaySequence(string sequence, Transform speaker)
		{
			return PlaySequence(sequence, speaker, null);
		}

		public static Sequencer PlaySequence(string sequence, Transform speaker, Transform listener)
		{
			if (instance != null) return instance.PlaySequence(sequence, speaker, listener);
			var sequencer = new GameObject("Sequencer").AddComponent<Sequencer>();
			sequencer.PlaySequence(sequence, speaker, listener);
			return sequencer;
		}

		public static void StartConversation(string title)
		{
			if (instance != null) instance.StartConversation(title, null, null);
		}
	}
}
