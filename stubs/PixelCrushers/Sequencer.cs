// Stand-in for the Dialogue System's Sequencer (PixelCrushers.DialogueSystem.Sequencer): parses
// "Command(args)@time->Message(x); ..." strings and runs each command, built in or a SequencerCommand<Name> class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
	public class Sequencer : MonoBehaviour
	{
		class QueuedCommand
		{
			public string name;
			public string[] args;
			public bool required;
			public float startTime;
			public string waitMessage;
			public string endMessage;
		}

		class ActiveCommand
		{
			public SequencerCommand command;
			public float endTime;
			public string endMessage;
		}

		static readonly List<Sequencer> sequencers = new List<Sequencer>();
		static readonly Dictionary<string, Type> commandTypes = new Dictionary<string, Type>();

		// Read by the SequencerCommand constructor, so the parameters are in place before Awake runs.
		internal static string[] s_awakeArgs;
		internal static Transform s_awakeSpeaker;
		internal static Transform s_awakeListener;

		readonly List<QueuedCommand> queued = new List<QueuedCommand>();
		readonly List<ActiveCommand> active = new List<ActiveCommand>();
		Transform speaker;
		Transform listener;
		bool playing;

		public bool IsPlaying { get { return playing; } }

		void Awake()
		{
			sequencers.Add(this);
		}

		void OnDestroy()
		{
			sequencers.Remove(this);
			foreach (var a in active)
			{
				if (a.command != null) Destroy(a.command);
			}
			active.Clear();
		}

		// Wakes every command and queued entry that waits for this sequencer message.
		public static void Message(string message)
		{
			foreach (var sequencer in sequencers.ToArray())
			{
				sequencer.OnSequencerMessage(message);
			}
		}

		void OnSequencerMessage(string message)
		{
			foreach (var q in queued.ToArray())
			{
				if (q.waitMessage == message && queued.Remove(q)) Activate(q);
			}
		}

		// The subtitle's end time replaces {{end}} in the sequence; [var=] and [lua()] tags are replaced as in the text.
		internal void PlaySequence(string sequence, Transform speaker, Transform listener, float subtitleEnd = 0)
		{
			this.speaker = speaker;
			this.listener = listener;
			playing = true;
			var now = DialogueTime.time;
			foreach (var text in Split(FormattedText.ParseCode(sequence ?? ""), ';'))
			{
				// Only the {{end}} shortcut is replaced in this stub; the library also expands
				// {{default}} and any shortcut registered by the game, which here stay in the text
				// and make that command fail to parse or run.
				var q = Parse(text.Replace("{{end}}", subtitleEnd.ToString(CultureInfo.InvariantCulture)), now);
				if (q != null) queued.Add(q);
			}
			foreach (var q in queued.ToArray())
			{
				if (q.waitMessage == null && q.startTime <= now && queued.Remove(q)) Activate(q);
			}
		}

		// Ends the sequence: required entries still run, active commands are destroyed.
		public void Stop()
		{
			foreach (var q in queued.ToArray())
			{
				if (q.required && queued.Remove(q)) Activate(q);
			}
			queued.Clear();
			foreach (var a in active)
			{
				if (a.command != null) Destroy(a.command);
			}
			active.Clear();
			Finish();
		}

		void Update()
		{
			if (!playing) return;
			var now = DialogueTime.time;
			foreach (var q in queued.ToArray())
			{
				if (q.waitMessage == null && q.startTime <= now && queued.Remove(q)) Activate(q);
			}
			foreach (var a in active.ToArray())
			{
				bool done = a.command == null ? (a.endTime <= now) : !a.command.isPlaying;
				if (!done) continue;
				active.Remove(a);
				if (a.command != null) Destroy(a.command);
				if (!string.IsNullOrEmpty(a.endMessage)) Message(a.endMessage);
			}
			if (queued.Count == 0 && active.Count == 0) Finish();
		}

		void Finish()
		{
			if (!playing) return;
			playing = false;
			Destroy(gameObject);
		}

		static QueuedCommand Parse(string text, float now)
		{
			text = text.Trim();
			if (text.Length == 0) return null;
			var q = new QueuedCommand { startTime = now };
			if (text.StartsWith("required ", StringComparison.Ordinal))
			{
				q.required = true;
				text = text.Substring(9).Trim();
			}
			int open = text.IndexOf('(');
			int close = CloseParen(text, open);
			if (open < 0 || close < 0) return null;
			q.name = text.Substring(0, open).Trim();
			var args = new List<string>();
			foreach (var a in Split(text.Substring(open + 1, close - open - 1), ','))
			{
				var arg = a.Trim();
				if (arg.Length >= 2 && arg[0] == '"' && arg[arg.Length - 1] == '"') arg = arg.Substring(1, arg.Length - 2);
				args.Add(arg);
			}
			if (args.Count == 1 && args[0].Length == 0) args.Clear();
			q.args = args.ToArray();
			var rest = text.Substring(close + 1).Trim();
			int arrow = rest.IndexOf("->Message(", StringComparison.Ordinal);
			if (arrow >= 0)
			{
				q.endMessage = Between(rest, arrow + 10);
				rest = rest.Substring(0, arrow).Trim();
			}
			if (rest.StartsWith("@Message(", StringComparison.Ordinal)) q.waitMessage = Between(rest, 9);
			else if (rest.StartsWith("@", StringComparison.Ordinal))
			{
				float t;
				if (float.TryParse(rest.Substring(1).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out t)) q.startTime = now + t;
			}
			return q;
		}

		static string Between(string s, int start)
		{
			int end = s.IndexOf(')', start);
			return (end < 0 ? s.Substring(start) : s.Substring(start, end - start)).Trim();
		}

		static int CloseParen(string s, int open)
		{
			if (open < 0) return -1;
			int depth = 0;
			bool quoted = false;
			for (int i = open; i < s.Length; i++)
			{
				if (s[i] == '"') quoted = !quoted;
				else if (quoted) continue;
				else if (s[i] == '(') depth++;
				else if (s[i] == ')' && --depth == 0) return i;
			}
			return -1;
		}

		// Splits on a separator outside parentheses and quotes.
		static List<string> Split(string s, char separator)
		{
			var parts = new List<string>();
			var current = new StringBuilder();
			int depth = 0;
			bool quoted = false;
			foreach (var c in s)
			{
				if (c == '"') quoted = !quoted;
				if (!quoted && c == '(') depth++;
				if (!quoted && c == ')') depth--;
				if (c == separator && depth == 0 && !quoted)
				{
					parts.Add(current.ToString());
					current.Length = 0;
				}
				else current.Append(c);
			}
			parts.Add(current.ToString());
			return parts;
		}

		void Activate(QueuedCommand q)
		{
			if (RunBuiltIn(q)) return;
			var type = FindCommandType(q.name);
			if (type == null)
			{
				Debug.LogWarning("Dialogue System: Can't find any built-in sequencer command " + q.name + "() or a sequencer command component named SequencerCommand" + q.name + "()");
				return;
			}
			s_awakeArgs = q.args;
			s_awakeSpeaker = speaker;
			s_awakeListener = listener;
			SequencerCommand command;
			try
			{
				command = (SequencerCommand)gameObject.AddComponent(type);
			}
			finally
			{
				s_awakeArgs = null;
				s_awakeSpeaker = null;
				s_awakeListener = null;
			}
			active.Add(new ActiveCommand { command = command, endMessage = q.endMessage });
		}

		static Type FindCommandType(string name)
		{
			Type type;
			if (commandTypes.TryGetValue(name, out type)) return type;
			var typeName = "SequencerCommand" + name;
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = assembly.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (var t in types)
				{
					if (t != null && t.Name == typeName && typeof(SequencerCommand).IsAssignableFrom(t))
					{
						commandTypes[name] = t;
						return t;
					}
				}
			}
			return null;
		}

		// The built-in commands that need no component.
		bool RunBuiltIn(QueuedCommand q)
		{
			var args = q.args;
			// Only these commands are built in here; the library's sequencer also has built-in
			// camera, animation, audio and other commands, which in this stub run only if a
			// SequencerCommand class of that name is loaded, and otherwise just log a warning.
			switch (q.name)
			{
				case "None":
					break;
				case "Delay":
					active.Add(new ActiveCommand { endTime = DialogueTime.time + Float(args, 0), endMessage = q.endMessage });
					return true;
				case "SendMessage":
					{
						var subject = FindSubject(Arg(args, 2), speaker, listener, speaker);
						var arg = Arg(args, 1);
						if (subject != null) SendMessageTo(subject.gameObject, Arg(args, 0), arg.Length == 0 ? null : arg, Arg(args, 3) == "broadcast");
					}
					break;
				case "SetActive":
					{
						var subject = FindSubject(Arg(args, 0), speaker, listener, speaker);
						var value = Arg(args, 1).ToLowerInvariant();
						if (subject != null) subject.gameObject.SetActive(value == "flip" ? !subject.gameObject.activeSelf : value != "false");
					}
					break;
				case "SetEnabled":
					{
						var subject = FindSubject(Arg(args, 2), speaker, listener, speaker);
						var value = Arg(args, 1).ToLowerInvariant();
						if (subject != null)
						{
							foreach (var b in subject.GetComponents<Behaviour>())
							{
								if (b.GetType().Name == Arg(args, 0)) b.enabled = value == "flip" ? !b.enabled : value != "false";
							}
						}
					}
					break;
				case "SetVariable":
					{
						var value = Arg(args, 1);
						float f;
						if (value == "true" || value == "false") DialogueLua.SetVariable(Arg(args, 0), value == "true");
						else if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) DialogueLua.SetVariable(Arg(args, 0), (double)f);
						else DialogueLua.SetVariable(Arg(args, 0), value);
					}
					break;
				case "Continue":
					if (DialogueManager.instance != null && DialogueManager.instance.conversationController != null) DialogueManager.instance.conversationController.OnContinue();
					break;
				case "StopConversation":
					if (DialogueManager.instance != null) DialogueManager.instance.StopConversation();
					break;
				default:
					return false;
			}
			if (!string.IsNullOrEmpty(q.endMessage)) Message(q.endMessage);
			return true;
		}

		static string Arg(string[] args, int i)
		{
			return i < args.Length ? args[i] : "";
		}

		static float Float(string[] args, int i)
		{
			float f;
			return float.TryParse(Arg(args, i), NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0;
		}

		// A subject is "speaker", "listener", "tag=Tag", an object name or a "Parent/Child" path, inactive objects included.
		internal static Transform FindSubject(string name, Transform speaker, Transform listener, Transform defaultSubject)
		{
			if (string.IsNullOrEmpty(name)) return defaultSubject != null ? defaultSubject : speaker;
			if (string.Equals(name, "speaker", StringComparison.OrdinalIgnoreCase)) return speaker;
			if (string.Equals(name, "listener", StringComparison.OrdinalIgnoreCase)) return listener;
			if (name.StartsWith("tag=", StringComparison.OrdinalIgnoreCase))
			{
				var tagged = GameObject.FindWithTag(name.Substring(4));
				return tagged != null ? tagged.transform : defaultSubject;
			}
			var found = GameObject.Find(name);
			if (found != null) return found.transform;
			var path = name.Split('/');
			foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>(true))
			{
				var current = t;
				int i = path.Length - 1;
				while (i >= 0 && current != null && current.name == path[i])
				{
					current = current.parent;
					i--;
				}
				if (i < 0) return t;
			}
			return defaultSubject;
		}

		// Unity's SendMessage as the Dialogue System uses it: the named method on each of the object's behaviours
		// (and its children's when broadcast), whatever its access, with no argument or one that fits.
		internal static void SendMessageTo(GameObject target, string method, object arg, bool broadcast)
		{
			if (target == null) return;
			var behaviours = broadcast ? target.GetComponentsInChildren<MonoBehaviour>() : target.GetComponents<MonoBehaviour>();
			foreach (var behaviour in behaviours)
			{
				for (var type = behaviour.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
				{
					var m = FindMethod(type, method, arg);
					if (m == null) continue;
					var parameters = m.GetParameters();
					object[] values = parameters.Length == 0 ? null : new object[] { ConvertArg(arg, parameters[0].ParameterType) };
					try
					{
						m.Invoke(behaviour, values);
					}
					catch (TargetInvocationException e)
					{
						Debug.LogError(e.InnerException.ToString());
					}
					break;
				}
			}
		}

		static MethodInfo FindMethod(Type type, string name, object arg)
		{
			foreach (var m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name != name) continue;
				var parameters = m.GetParameters();
				if (parameters.Length == 0) return m;
				if (parameters.Length == 1 && (arg == null || parameters[0].ParameterType.IsInstanceOfType(arg) || arg is string)) return m;
			}
			return null;
		}

		static object ConvertArg(object arg, Type type)
		{
			if (arg == null || type.IsInstanceOfType(arg)) return arg;
			try { return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture); }
			catch (Exception) { return null; }
		}
	}
}
