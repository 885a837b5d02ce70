/*
 * Saves and loads game data through the Dialogue System's SaveSystem, where each numbered slot
 * holds two files told apart by prefix: an autosave and a manual save. A per-file save order kept
 * by metaInfoSaver marks which of the two is newer. After a save completes (via the saveEnded
 * callback) or a load succeeds, SetSaveOrders marks that file new and the other old, and
 * GetPrefixesInOrder reads the orders back to find the most recent file. Scene changes record the
 * current state, swap scenes through the global asset loader, then reapply the state, with
 * prevSceneName tracking the loaded scene across calls.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core;
using Field;
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace Saving
{
  public class GameSaver : MonoBehaviour
  {
    public enum FunctionOnUse
    {
      None,
      Save,
      Load,
      Restart
    }

    public const string AUTOSAVE_PREFIX = "";
    public const string MANUAL_SAVE_PREFIX = "saeva";

    /// <summary>
    /// These are written as save orders by SetSaveOrders; GetPrefixesInOrder sorts the higher value
    /// first, so NEW_FILE_INDEX marks the newer file of a slot.
    /// </summary>
    const int OLD_FILE_INDEX = 0;
    const int NEW_FILE_INDEX = 1;

    public FunctionOnUse functionOnUse;

    public int slot;    // Which save file this game data is addressed to.

    public MetaInfoSaver metaInfoSaver;

    /// <summary>
    /// Remembered here because the saveEnded callback carries no prefix or slot.
    /// </summary>
    string prefixToSave = string.Empty;
    int slotToSave;

    /// <summary>
    /// Name of the scene LoadSceneInternal loaded last; while it is null or empty, the next scene
    /// change unloads nothing.
    /// </summary>
    string prevSceneName;

    Global.GlobalMain main;

    void Awake()
    {
      main = CommonObjects.GetGlobal();

      // saveEnded fires for every save SaveSystem finishes, so OnSaveEnded uses whatever prefix
      // and slot SaveGameAtSlot stored last.
      SaveSystem.saveEnded += OnSaveEnded;
    }

    /// <summary>
    /// Orders are written only when both files of the slot exist; with zero or one file they are
    /// left as they are. Example: after a manual save with an autosave present, the autosave gets 0
    /// and the manual save gets 1, so GetPrefixesInOrder returns the manual prefix first.
    /// </summary>
    public void SetSaveOrders(string prefix, int slot)
    {
      var prefixes = GetPrefixesInOrder(slot);
      if(prefixes.Count > 1)
      {
        var otherPrefix = prefixes.Find(p => p != prefix);
        metaInfoSaver.UpdateSaveOrder(otherPrefix, slot, OLD_FILE_INDEX);
        metaInfoSaver.UpdateSaveOrder(prefix, slot, NEW_FILE_INDEX);
      }
    }

    public void SaveGameAtSlot(string prefix, int slot)
    {
      // Stored before the save starts so OnSaveEnded can update this slot's orders; they are
      // stored even when no SaveSystem instance exists and no save is issued.
      prefixToSave = prefix;
      slotToSave = slot;
      if(SaveSystem.instance != null)
      {
        SaveSystem.SaveToSlot(prefix, slot);
      }
    }

    public void SaveGame()
    {
      SaveGameAtSlot(AUTOSAVE_PREFIX, slot);
    }

    public void SaveGameManual()
    {
      SaveGameAtSlot(MANUAL_SAVE_PREFIX, slot);
    }

    // Called when the game has saved. Updates the save order of the saved slot's files.
    public void OnSaveEnded()
    {
      SetSaveOrders(prefixToSave, slotToSave);
    }

    /// Retrieves the prefixes for files in the given slot in order from most recent to least recent.
    public List<string> GetPrefixesInOrder(int slot)
    {
      var prefixes = new List<string>();
      // Existence comes from the metadata's hasFile flag, so the list holds zero, one or two
      // prefixes.
      if(HasDataInSlot(AUTOSAVE_PREFIX, slot))
      {
        prefixes.Add(AUTOSAVE_PREFIX);
      }

      if(HasDataInSlot(MANUAL_SAVE_PREFIX, slot))
      {
        prefixes.Add(MANUAL_SAVE_PREFIX);
      }

      // Sort so the more recent prefix is first
      prefixes.Sort((s1, s2) =>
      {
        var s1Data = metaInfoSaver.Load(s1, slot);
        var s2Data = metaInfoSaver.Load(s2, slot);
        // Comparing s2 to s1 sorts descending, so the file with the larger save order, the newer
        // one, comes first; each comparison reloads both files' metadata.
        return s2Data.saveOrder.CompareTo(s1Data.saveOrder);
      });

      return prefixes;
    }

    public bool HasDataInSlot(string prefix, int slot)
    {
      var data = metaInfoSaver.Load(prefix, slot);
      return data.hasFile;
    }

    public void LoadFromSlot(string prefix, int slot)
    {
      // This checks the storer's own data, not the metadata flag that HasDataInSlot reads.
      if(!SaveSystem.storer.HasDataInSlot(prefix, slot))
      {
        if(Debug.isDebugBuild)
        {
          Debug.LogWarning("LoadFromSlot(" + prefix + ", " + slot + ") but there is no saved game in this slot.");
        }

        return;
      }

      var savedGameData = SaveSystem.storer.RetrieveSavedGameData(prefix, slot);
      if(savedGameData == null)
      {
        if(Debug.isDebugBuild)
        {
          Debug.Log("LoadFromSlot: Save data was null.");
        }
      }
      else
      {
        SaveSystem.ApplySavedGameData(savedGameData);

        // Marks the loaded file as the newest of its slot, so it is listed first next time.
        SetSaveOrders(prefix, slot);
      }
    }

    public void LoadScene(string sceneNameAndSpawnpoint)   // Support "SceneName@SpawnpointName" param.
    {
      if(string.IsNullOrEmpty(sceneNameAndSpawnpoint))
        return;

      // The play timer stays hidden during the change and is shown again near the end of
      // LoadSceneCoroutine.
      CommonObjects.GetGlobal().playTimer.gameObject.SetActive(false);

      var sceneName = sceneNameAndSpawnpoint;
      var spawnpointName = string.Empty;
      // Example: "Town@Gate" gives scene "Town" and spawnpoint "Gate"; without '@' the whole
      // string is the scene name and the spawnpoint stays empty.
      if(sceneNameAndSpawnpoint.Contains("@"))
      {
        var values = sceneNameAndSpawnpoint.Split('@');
        sceneName = values[0];
        spawnpointName = (values.Length > 1) ? values[1] : null;
      }

      // The current state is captured before leaving the scene so it can be reapplied in the new
      // one.
      var savedGameData = SaveSystem.RecordSavedGameData();
      StartCoroutine(LoadSceneCoroutine(savedGameData, sceneName, spawnpointName));
    }

    IEnumerator LoadSceneCoroutine(SavedGameData savedGameData, string sceneName, string spawnpointName)
    {
      if(savedGameData == null) yield break;

      // Order matters: the data is made current and savers are told before the swap, immediate
      // data is applied right after loading, and the full apply waits the configured frames plus
      // an end of frame so the new scene's objects and spawnpoint exist.
      SaveSystem.currentSavedGameData = savedGameData;
      SaveSystem.BeforeSceneChange();
      yield return LoadSceneInternal(sceneName);
      SaveSystem.ApplyDataImmediate();
      for(int i = 0; i < SaveSystem.framesToWaitBeforeApplyData; i++)
      {
        yield return null;
      }

      yield return new WaitForEndOfFrame();
      // The spawnpoint is looked up by GameObject name only when one was given, and is set before
      // the data is applied below.
      SaveSystem.playerSpawnpoint = !string.IsNullOrEmpty(spawnpointName) ? GameObject.Find(spawnpointName) : null;

      if(!string.IsNullOrEmpty(spawnpointName) && SaveSystem.playerSpawnpoint == null)
      {
        Debug.LogWarning("Save System: Can't find spawnpoint '" + spawnpointName + "'. Is spelling and capitalization correct?");
      }

      SaveSystem.ApplySavedGameData(savedGameData);

      CommonObjects.GetGlobal().playTimer.gameObject.SetActive(true);

      yield return new WaitForEndOfFrame();

      // Sent one frame after the apply, so listeners waiting for this sequencer message see the
      // fully applied scene.
      Sequencer.Message("MapDoneLoading");
    }

    IEnumerator LoadSceneInternal(string sceneName)
    {
      // First let old scene's savers get data and persist through scene change:
      yield return StartCoroutine(SaveSystem.sceneTransitionManager.LeaveScene());

      // Disable old main camera so audio doesn't compete:
      var mainCamera = Camera.main;
      if (mainCamera != null) mainCamera.gameObject.SetActive(false);

      // The old map root is only deactivated here and is not re-enabled before its scene is
      // reloaded or unloaded.
      var oldMap = GameObject.FindWithTag("MapRoot");
      if(oldMap != null) oldMap.SetActive(false);

      // A repeated scene name goes through LoadSameSceneNameAsync; a different name loads the new
      // scene first and then unloads the previous one.
      bool sameScene = (sceneName == prevSceneName);
      if(sameScene)
      {
        yield return main.assetLoader.LoadSameSceneNameAsync(sceneName);
      }
      else
      {
        yield return main.assetLoader.LoadSceneAsync(sceneName);
        if(!string.IsNullOrEmpty(prevSceneName))
        {
          // Unload previous scene if it's not the same name as the new scene:
          yield return CommonObjects.GetGlobal().assetLoader.UnloadSceneAsync(prevSceneName);
        }
      }

      prevSceneName = sceneName;

      // Enable main camera again:
      if(mainCamera != null) mainCamera.gameObject.SetActive(true);

      // Let new scene's savers apply persisted data:
      StartCoroutine(SaveSystem.sceneTransitionManager.EnterScene());

      // Control will now return to LoadSceneCoroutine.
    }

    public void LoadLastGameAtSlot(int slot)
    {
      // Loads whichever of the slot's files has the newer save order; with no files, only a
      // warning is logged.
      var prefixes = GetPrefixesInOrder(slot);
      if(prefixes.Count > 0)
      {
        LoadFromSlot(prefixes[0], slot);
      }
      else
      {
        Debug.LogWarning("Save System: LoadLastGameFromSlot(" + slot + ") but no saved games were found for this slot.");
      }
    }

    /// <summary>
    ///   Deletes the autosave and manual save files from the given slot.
    /// </summary>
    public void DeleteFile(int slot)
    {
      // Both metadata files are overwritten with a fresh entry from metaInfoSaver and both save
      // files are emptied, so the slot's autosave and manual save are cleared together.
      var info = metaInfoSaver.GetNewFileINI();
      SavedGameDataStorer.WriteStringToFile(SaveSystem.storer.GetSaveGameInfoFilename(AUTOSAVE_PREFIX, slot), info);
      SavedGameDataStorer.WriteStringToFile(SaveSystem.storer.GetSaveGameInfoFilename(MANUAL_SAVE_PREFIX, slot), info);
      SavedGameDataStorer.WriteStringToFile(SaveSystem.storer.GetSaveGameFilename(AUTOSAVE_PREFIX, slot), string.Empty);
      SavedGameDataStorer.WriteStringToFile(SaveSystem.storer.GetSaveGameFilename(MANUAL_SAVE_PREFIX, slot), string.Empty);
    }

    public void RestartAndLoadGameAtSlot(int slot)
    {
      StartCoroutine(RestartAndLoadGameAtSlotAsync(slot));
    }

    IEnumerator RestartAndLoadGameAtSlotAsync(int slot)
    {
      // Clearing prevSceneName after everything is unloaded keeps the next LoadScene from
      // unloading a scene that is already gone.
      main.RestartGame();
      prevSceneName = null;
      main.assetLoader.UnloadAllScenes();
      yield return main.assetLoader.LoadSceneAsync("Field");

      // The warp destination is read after LoadLastGameAtSlot, so it reflects whatever that load
      // applied.
      LoadLastGameAtSlot(slot);
      LoadScene(DialogueLua.GetVariable("Common.LastWarpDestination").AsString);
    }

    public void QuitToTitle()
    {
      StartCoroutine(QuitToTitleAsync());
    }

    IEnumerator QuitToTitleAsync()
    {
      main.RestartGame();
      prevSceneName = null;
      main.assetLoader.UnloadAllScenes();
      yield return main.assetLoader.LoadSceneAsync("TitleScreen");

      // Time scale is set back to normal once the title scene has loaded.
      Time.timeScale = 1f;
    }

    public void Record()
    {
      PersistentDataManager.Record();
    }

    public void Apply()
    {
      PersistentDataManager.Apply();
    }
  }
}
