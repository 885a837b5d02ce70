/*
 * Drives the title screen: the stateMachine animator moves between root, play and config states,
 * whose behaviours call Show and ShowPlayMenu, and the cursor memory properties decide what is
 * selected on each. Start resets the save system and fills every cassette. Choosing a file calls
 * StartLaunchCutscene, which stores the prefix and sets GameSaver's slot. LoadGame then applies
 * that file if it has data, loads the Field scene and, once every party member has loaded its
 * field animation, warps to the last warp destination.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core;
using DG.Tweening;
using Field;
using Field.UI;
using Global;
using Global.UI;
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using Saving;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TitleScreen
{
  public class TitleScreenUI : MonoBehaviour
  {
    /// <summary>
    /// Prefix of the file chosen in StartLaunchCutscene; LoadGame pairs it with GameSaver.slot.
    /// </summary>
    string savePrefix;

    [SerializeField] GameObject launchCutscene;

    [SerializeField] GameObject rootMenu;
    [SerializeField] GameObject playMenu;

    [SerializeField] GameObject playButton;

    [SerializeField] List<CassetteTapes> tapes;

    [SerializeField] float musicFadeTime;
    /// <summary>
    /// Main music volume used while the play menu is open; the fades move between it and 1.
    /// </summary>
    [SerializeField] float mainMusicDuckVolume;

    public ConfigUI configMenu;

    public Animator stateMachine;


    public GameObject RootCursorMemory { get; set; }
    public GameObject LoadFileCursorMemory { get; set; }

    GlobalMain globalMain;

    void Awake ()
    {
      globalMain = CommonObjects.GetGlobal();
    }

    void Start()
    {
      SaveSystem.RestartGame();

      RootCursorMemory = playButton;
      // Start-up selections: the play button and the first file of the first cassette.
      LoadFileCursorMemory = tapes[0].files[0].gameObject;

      foreach(var tape in tapes)
      {
        tape.Init();
      }

      savePrefix = "";

      DialogueManager.PlaySequence("Fade(in,0.1);");
    }

    public void Show()
    {
      // Read before the menus are toggled, since deactivating playMenu would make it false; the
      // music swaps back only when coming from the play menu.
      bool playMenuIsOpen = playMenu.activeInHierarchy;

      rootMenu.SetActive(true);
      playMenu.SetActive(false);
      StartCoroutine(UIHelper.ActivateThenSelect(RootCursorMemory));
      EnableRootInteraction(true);

      if(playMenuIsOpen)
      {
        globalMain.mainMusicPlayer.FadeParameter("MusicVolume", mainMusicDuckVolume, 1f, musicFadeTime, string.Empty);
        globalMain.titleMusicPlayer.StopMusic();
      }
    }

    public void ShowPlayMenu()
    {
      // Read before the confirmations are hidden; coming back from a delete confirmation, the play
      // menu music is already playing, so no fade starts.
      bool deleteMenuIsOpen = tapes.Any(file => file.IsDeleteMenuOpen());

      rootMenu.SetActive(false);
      playMenu.SetActive(true);
      StartCoroutine(UIHelper.ActivateThenSelect(LoadFileCursorMemory));

      foreach(var tape in tapes)
      {
        tape.HideDeleteConfirmation();
      }

      if(!deleteMenuIsOpen)
      {
        globalMain.mainMusicPlayer.FadeParameter("MusicVolume", 1f, mainMusicDuckVolume, musicFadeTime, string.Empty);
        globalMain.titleMusicPlayer.FadeParameter("MusicVolume", 0f, 1f, musicFadeTime, string.Empty);
      }
    }

    public void StartLaunchCutscene(string prefix, int slot)
    {
      // Clears the selection so that no menu item stays selected during the cutscene.
      UIHelper.SelectObject(null);
      savePrefix = prefix;
      globalMain.gameSaver.slot = slot;
      launchCutscene.SetActive(true);
    }

    public void LoadGame()
    {
      var gameSaver = CommonObjects.GetGlobal().gameSaver;

      // With no data for the chosen file, nothing is applied before the Field scene loads.
      if(gameSaver.HasDataInSlot(savePrefix, gameSaver.slot))
      {
        gameSaver.LoadFromSlot(savePrefix, gameSaver.slot);
      }

      globalMain.assetLoader.UnloadAllScenes();
      // Both coroutines run on globalMain rather than here, since this component's scene may be
      // among those UnloadAllScenes removes.
      globalMain.StartCoroutine(globalMain.assetLoader.LoadSceneAsync("Field"));
      globalMain.StartCoroutine(LoadMap());
    }

    IEnumerator LoadMap()
    {
      var party = CommonObjects.GetParty();
      // Waits until every party character reports its field animation loaded before warping.
      yield return new WaitUntil(() => party.allChars.TrueForAll(p => p.DoneLoadingFieldAnim));

      DialogueLua.SetVariable("Common.WarpAutosave", false);
      globalMain.gameSaver.LoadScene(DialogueLua.GetVariable("Common.LastWarpDestination").AsString);
    }

    public void EnableRootInteraction(bool enable)
    {
      // Passing true includes inactive children, so selectables under hidden objects are toggled
      // too.
      var selectables = rootMenu.GetComponentsInChildren<Selectable>(true);
      foreach(var select in selectables)
      {
        if(select != null)
        {
          select.enabled = enable;
        }
      }
    }
  }
}
