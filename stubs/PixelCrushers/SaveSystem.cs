// Stand-in for the Pixel Crushers Save System (PixelCrushers: SaveSystem, Saver, SavedGameData, SavedGameDataStorer,
// SceneTransitionManager) as the game's modified copy is called: slots by file prefix.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

namespace PixelCrushers
{
	[Serializable]
	public class SavedGameData
	{
		public int version;
		public string sceneName;
		public Dictionary<string, string> records = new Dictionary<string, string>();

		public void SetData(string key, string data)
		{
			records[key] = data;
		}

		public string GetData(string key)
		{
			string data;
			return records.TryGetValue(key, out data) ? data : null;
		}
	}

	// Records its component's state to a string and applies it back; registered with the SaveSystem while enabled.
	public abstract class Saver : MonoBehaviour
	{
		[SerializeField] string m_key = "";

		public string key
		{
			get { return string.IsNullOrEmpty(m_key) ? name : m_key; }
			set { m_key = value; }
		}

		public abstract string RecordData();
		public abstract void ApplyData(string s);

		public virtual void OnRestartGame() { }

		public virtual void OnEnable()
		{
			SaveSystem.RegisterSaver(this);
		}

		public virtual void OnDisable()
		{
			SaveSystem.UnregisterSaver(this);
		}
	}

	// Writes <prefix>save<slot>.dat and the slot's info file <prefix>saveinfo<slot>.dat under persistentDataPath.
	// The info file holds the record of the saver whose key is infoSaverKey.
	public class SavedGameDataStorer : MonoBehaviour
	{
		public string infoSaverKey = "";

		public static void WriteStringToFile(string filename, string data)
		{
			File.WriteAllText(filename, data);
		}

		public virtual string GetSaveGameFilename(string prefix, int slot)
		{
			return Path.Combine(Application.persistentDataPath, prefix + "save" + slot + ".dat");
		}

		public virtual string GetSaveGameInfoFilename(string prefix, int slot)
		{
			return Path.Combine(Application.persistentDataPath, prefix + "saveinfo" + slot + ".dat");
		}

		public virtual bool HasDataInSlot(string prefix, int slot)
		{
			var filename = GetSaveGameFilename(prefix, slot);
			return File.Exists(filename) && new FileInfo(filename).Length > 0;
		}

		public virtual void StoreSavedGameData(string prefix, int slot, SavedGameData savedGameData)
		{
			WriteStringToFile(GetSaveGameFilename(prefix, slot), SaveSystem.Serialize(savedGameData));
			var info = savedGameData.GetData(infoSaverKey);
			if (info != null) WriteStringToFile(GetSaveGameInfoFilename(prefix, slot), info);
		}

		public virtual SavedGameData RetrieveSavedGameData(string prefix, int slot)
		{
			return HasDataInSlot(prefix, slot) ? SaveSystem.Deserialize<SavedGameData>(File.ReadAllText(GetSaveGameFilename(prefix, slot))) : null;
		}

		public virtual string RetrieveSavedGameInfo(string prefix, int slot)
		{
			var filename = GetSaveGameInfoFilename(prefix, slot);
			return File.Exists(filename) ? File.ReadAllText(filename) : "";
		}
	}

	// Lets the savers of the scene being left record, and those of the scene entered apply (no fading here).
	public class SceneTransitionManager : MonoBehaviour
	{
		public virtual IEnumerator LeaveScene()
		{
			yield break;
		}

		public virtual IEnumerator EnterScene()
		{
			yield break;
		}
	}

	public class SaveSystem : MonoBehaviour
	{
		[SerializeField] int m_framesToWaitBeforeApplyData = 1;

		static readonly List<Saver> savers = new List<Saver>();
		static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions
		{
			IncludeFields = true,
			NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
		};
		static SavedGameData m_savedGameData = new SavedGameData();
		static SavedGameDataStorer m_storer;
		static SceneTransitionManager m_sceneTransitionManager;

		public static SaveSystem instance { get; private set; }
		public static event Action saveEnded;
		public static GameObject playerSpawnpoint { get; set; }

		public static int framesToWaitBeforeApplyData
		{
			get { return instance != null ? instance.m_framesToWaitBeforeApplyData : 1; }
		}

		public static SavedGameData currentSavedGameData
		{
			get { return m_savedGameData; }
			set { m_savedGameData = value; }
		}

		public static SavedGameDataStorer storer
		{
			get
			{
				if (m_storer == null && instance != null)
				{
					m_storer = instance.GetComponentInChildren<SavedGameDataStorer>();
					if (m_storer == null) m_storer = instance.gameObject.AddComponent<SavedGameDataStorer>();
				}
				return m_storer;
			}
		}

		public static SceneTransitionManager sceneTransitionManager
		{
			get
			{
				if (m_sceneTransitionManager == null && instance != null)
				{
					m_sceneTransitionManager = instance.GetComponentInChildren<SceneTransitionManager>();
				}
				return m_sceneTransitionManager;
			}
		}

		void Awake()
		{
			instance = this;
			m_savedGameData = new SavedGameData();
			m_storer = null;
			m_sceneTransitionManager = null;
		}

		void OnDestroy()
		{
			if (instance == this) instance = null;
		}

		public static void RegisterSaver(Saver saver)
		{
			if (!savers.Contains(saver)) savers.Add(saver);
		}

		public static void UnregisterSaver(Saver saver)
		{
			savers.Remove(saver);
		}

		public static string Serialize(object data)
		{
			return JsonSerializer.Serialize(data, data.GetType(), jsonOptions);
		}

		public static T Deserialize<T>(string s)
		{
			return string.IsNullOrEmpty(s) ? default(T) : JsonSerializer.Deserialize<T>(s, jsonOptions);
		}

		// Records every registered saver into the current saved game data (data of savers not present is kept).
		public static SavedGameData RecordSavedGameData()
		{
			savers.RemoveAll(s => s == null);
			foreach (var saver in savers.ToArray())
			{
				m_savedGameData.SetData(saver.key, saver.RecordData());
			}
			return m_savedGameData;
		}

		public static void SaveToSlot(string prefix, int slot)
		{
			storer.StoreSavedGameData(prefix, slot, RecordSavedGameData());
			if (saveEnded != null) saveEnded();
		}

		// Applies the data to the savers present; a saver with no record keeps its state.
		public static void ApplySavedGameData(SavedGameData savedGameData)
		{
			if (savedGameData == null) return;
			m_savedGameData = savedGameData;
			ApplyDataImmediate();
		}

		public static void ApplyDataImmediate()
		{
			savers.RemoveAll(s => s == null);
			foreach (var saver in savers.ToArray())
			{
				var data = m_savedGameData.GetData(saver.key);
				if (data != null) saver.ApplyData(data);
			}
		}

		public static void BeforeSceneChange()
		{
		}

		// Clears the saved game data and tells the savers (the Dialogue System's saver resets the variables).
		public static void RestartGame()
		{
			m_savedGameData = new SavedGameData();
			foreach (var saver in savers.ToArray())
			{
				saver.OnRestartGame();
			}
		}
	}
}
