/*
 * Shows one save file on a title-screen cassette and starts loading it. Init reads the metadata
 * for the assigned prefix and slot and fills in area name, play time, band level, portraits, main
 * gig title and reel sizes, so SetPrefix has to come first, as CassetteTapes does. Select reacts
 * to the cursor landing here: it plays the file's music, points neighbour navigation back at this
 * button and swaps the cassette animation when focus came from the other file. LoadFile hands
 * prefix and slot to TitleScreenUI's launch cutscene.
 */
using System.Collections.Generic;
using Audio;
using Core;
using DG.Tweening;
using Field.UI;
using Saving;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Global;
using PixelCrushers;
using PixelCrushers.DialogueSystem;

namespace TitleScreen
{
  public class LoadGameFile : MonoBehaviour
  {
    Party party;
    string prefix = "";

    string musicTrack;

    TitleScreenUI titleScreenUI;

    [SerializeField] int slot;

    // Save time info
    [SerializeField] TextMeshProUGUI areaName;
    [SerializeField] TextMeshProUGUI playTime;
    [SerializeField] TextMeshProUGUI bandLevel;
    [SerializeField] TextMeshProUGUI mainGigTitle;
    [SerializeField] CanvasGroup photoCanvasGroup;
    [SerializeField] List<Image> photoCharacters;

    // Tape reels
    [SerializeField] Transform tapeReelLeft;
    [SerializeField] Transform tapeReelRight;
    [SerializeField] float tapeReelScaleMin;
    [SerializeField] float tapeReelScaleMax;

    // Character portraits
    [SerializeField] List<Sprite> fayePortraits;
    [SerializeField] List<Sprite> ianPortraits;
    [SerializeField] List<Sprite> briffPortraits;

    /// <summary>
    /// The other file entry of the same cassette; Select moves it behind this one in draw order.
    /// </summary>
    [SerializeField] LoadGameFile otherTape;

    /// <summary>
    /// Selection as of this component's last Update; Select compares it with otherTape to tell
    /// whether focus moved here from the other file.
    /// </summary>
    GameObject prevSelectedObject;

    [SerializeField] Animator fileContainer;
    [SerializeField] Animator cassetteGroup;
    [SerializeField] GameObject autosaveIcon;
    [SerializeField] GameObject manualSaveIcon;

    /// <summary>
    /// Weight that Select gives to layer 1 of fileContainer.
    /// </summary>
    [SerializeField] float layerWeight;

    public Button button;

    void Awake()
    {
      titleScreenUI = FindObjectOfType<TitleScreenUI>();
    }

    void Update()
    {
      if(EventSystem.current.currentSelectedGameObject != prevSelectedObject)
      {
        prevSelectedObject = EventSystem.current.currentSelectedGameObject;
      }
    }

    public void SetPrefix(string p)
    {
      prefix = p;
    }

    public void Init()
    {
      party = CommonObjects.GetParty();
      var meta = CommonObjects.GetGlobal().gameSaver.metaInfoSaver.Load(prefix, slot);

      if(meta.hasFile)
      {
        // The area shown is the DisplayName field of the dialogue database item named in the
        // metadata.
        var dialogueAsset = DialogueManager.MasterDatabase.GetItem(meta.data.areaEntityName);

        areaName.text = dialogueAsset.LookupValue("DisplayName");
        playTime.text = meta.data.playTime;
        bandLevel.text = party.GetBandLevelStringFull(meta.data.bandLevel);

        photoCanvasGroup.alpha = 1f;
        // A class below 2 leaves the current portrait; otherwise class 2 maps to index 0, so class
        // values 0 and 1 would give a negative index.
        if(meta.data.fayeClass >= 2)
        {
          photoCharacters[0].sprite = fayePortraits[meta.data.fayeClass - 2];
        }
        if(meta.data.ianClass >= 2)
        {
          photoCharacters[1].sprite = ianPortraits[meta.data.ianClass - 2];
        }
        if(meta.data.briffClass >= 2)
        {
          photoCharacters[2].sprite = briffPortraits[meta.data.briffClass - 2];
        }

        var mainGigDialogueEntry = GigsUI.GetMainGigDialogueEntry(meta.data.mainGigState);
        int gigNodeCount = DialogueManager.MasterDatabase.GetConversation(mainGigDialogueEntry.conversationID).CountNodes();
        gigNodeCount -= 2;  // Subtract two so the start and end nodes don't count in our calculation
        // Fraction of the main gig done. Example: a 12-node conversation counts 10 nodes, and gig
        // state 5 gives 0.5.
        float gigProgressPercent = (float)meta.data.mainGigState / (float)gigNodeCount;

        mainGigTitle.text = mainGigDialogueEntry.MenuText;

        var leftScale = tapeReelLeft.localScale;
        // The left reel shrinks from max to min while the right grows from min to max as progress
        // goes from 0 to 1; Mathf.Lerp clamps the fraction, and at 0.5 both sit halfway between.
        leftScale.x = Mathf.Lerp(tapeReelScaleMax, tapeReelScaleMin, gigProgressPercent);
        leftScale.y = leftScale.x;
        tapeReelLeft.localScale = leftScale;
        var rightScale = tapeReelRight.localScale;
        rightScale.x = Mathf.Lerp(tapeReelScaleMin, tapeReelScaleMax, gigProgressPercent);
        rightScale.y = rightScale.x;
        tapeReelRight.localScale = rightScale;

        musicTrack = meta.data.musicTrack;

        // The icon that matches the prefix shows whether this is the autosave or the manual save.
        autosaveIcon.SetActive(prefix == GameSaver.AUTOSAVE_PREFIX);
        manualSaveIcon.SetActive(prefix == GameSaver.MANUAL_SAVE_PREFIX);
      }
      else  // No save data for this slot
      {
        // An empty file still shows the metadata's area name and keeps its music track, and its
        // reels rest at the start position, the same as zero progress.
        areaName.text = meta.data.areaEntityName;
        playTime.text = "";
        bandLevel.text = "";
        mainGigTitle.text = "";

        photoCanvasGroup.alpha = 0f;

        var leftScale = tapeReelLeft.localScale;
        leftScale.x = tapeReelScaleMax;
        leftScale.y = tapeReelScaleMax;
        tapeReelLeft.localScale = leftScale;
        var rightScale = tapeReelRight.localScale;
        rightScale.x = tapeReelScaleMin;
        rightScale.y = tapeReelScaleMin;
        tapeReelRight.localScale = rightScale;

        musicTrack = meta.data.musicTrack;

        autosaveIcon.SetActive(false);
        manualSaveIcon.SetActive(false);
      }
    }

    public void Select()
    {
      // Remembered so that returning to the play menu reselects this file.
      titleScreenUI.LoadFileCursorMemory = gameObject;

      if(!string.IsNullOrEmpty(musicTrack))
      {
        var player = CommonObjects.GetGlobal().titleMusicPlayer;
        player.Play(musicTrack, false, string.Empty);
        player.SetParameter("TapeDeck", 1f);
      }

      // As first sibling, the other tape is drawn behind this one.
      otherTape.transform.SetAsFirstSibling();

      fileContainer.SetLayerWeight(1, layerWeight);

      // The left neighbour's right link and the right neighbour's left link are pointed at this
      // button, so moving back from either lands here.
      var nav = button.navigation.selectOnLeft.navigation;
      nav.selectOnRight = button;
      button.navigation.selectOnLeft.navigation = nav;

      nav = button.navigation.selectOnRight.navigation;
      nav.selectOnLeft = button;
      button.navigation.selectOnRight.navigation = nav;

      // The cassette animates and the sound plays only when focus came from the other file; the
      // layer weights then favour this file.
      if(prevSelectedObject == otherTape.gameObject)
      {
        CommonObjects.GetGlobal().fmodSoundEvents.PlayEvent("TapeUI");
        cassetteGroup.SetTrigger("Active");
        otherTape.cassetteGroup.SetTrigger("Active");

        cassetteGroup.SetLayerWeight(1, 1f);
        otherTape.cassetteGroup.SetLayerWeight(1, 0f);
      }
    }

    public void LoadFile()
    {
      titleScreenUI.stateMachine.SetTrigger("Play");
      // The cutscene gets this file's prefix and slot, which TitleScreenUI.LoadGame reads later.
      titleScreenUI.StartLaunchCutscene(prefix, slot);
    }
  }
}
