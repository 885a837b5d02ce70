// Stand-in for the Dialogue System's trigger components (PixelCrushers.DialogueSystem.DialogueSystemTrigger, Usable).
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
	public enum DialogueSystemTriggerEvent { OnUse, OnStart, OnEnable }

	// Fire runs the Lua code, plays the sequence and starts the conversation that the inspector sets.
	public class DialogueSystemTrigger : MonoBehaviour
	{
		public DialogueSystemTriggerEvent trigger = DialogueSystemTriggerEvent.OnUse;
		public string luaCode = "";
		public string sequence = "";
		public Transform sequenceSpeaker;
		public Transform sequenceListener;
		public string conversation = "";
		public Transform conversationActor;
		public Transform conversationConversant;

		void Start()
		{
			if (trigger == DialogueSystemTriggerEvent.OnStart) Fire(null);
		}

		void OnEnable()
		{
			if (trigger == DialogueSystemTriggerEvent.OnEnable) Fire(null);
		}

		// The message that a use (the player pressing Interact on a Usable) sends, with the user.
		public void OnUse(Transform actor)
		{
			if (enabled && trigger == DialogueSystemTriggerEvent.OnUse) Fire(actor);
		}

		public void Fire(Transform actor)
		{
			if (!string.IsNullOrEmpty(luaCode)) Lua.Run(luaCode);
			if (!string.IsNullOrEmpty(sequence))
			{
				DialogueManager.PlaySequence(sequence, sequenceSpeaker != null ? sequenceSpeaker : actor, sequenceListener != null ? sequenceListener : transform);
			}
			if (!string.IsNullOrEmpty(conversation) && DialogueManager.instance != null)
			{
				DialogueManager.instance.StartConversation(conversation, conversationActor != null ? conversationActor : actor,
					conversationConversant != null ? conversationConversant : transform);
			}
		}
	}

	public class Usable : MonoBehaviour
	{
		public string overrideName = "";
		public bool autoFaceOnUse;
		public Transform autoFaceObject;

		public string GetName()
		{
			return string.IsNullOrEmpty(overrideName) ? name : overrideName;
		}
	}
}
