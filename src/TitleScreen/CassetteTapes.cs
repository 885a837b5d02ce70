/*
 * Runs one save slot's cassette on the title screen: its two LoadGameFile entries show the slot's
 * files, most recent first, and this component opens the delete confirmation and clears the slot.
 * Init reassigns prefixes from GameSaver's current order and then refreshes every file, so it has
 * to run again whenever the slot's files change, as DeleteFile does.
 */
using System.Collections.Generic;
using Core;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Global.UI;

namespace TitleScreen
{
  public class CassetteTapes : MonoBehaviour
  {
    Player input;

    TitleScreenUI titleScreenUI;

    [Tooltip("Which slot # (0-based) to present game file info, and to load from if selected")]
    [SerializeField] int slot;

    public List<LoadGameFile> files;

    [SerializeField] GameObject deleteConfirmation;
    [SerializeField] GameObject deleteFirstOption;

    [SerializeField] GameObject udArrow;

    void Awake()
    {
      input = ReInput.players.GetPlayer(0);
      titleScreenUI = FindObjectOfType<TitleScreenUI>();
    }

    public void Init()
    {
      var prefixesInOrder = CommonObjects.GetGlobal().gameSaver.GetPrefixesInOrder(slot);
      // With fewer than two files, the second entry is hidden and down navigation from the first
      // is removed so the cursor cannot reach it; Init never reactivates it.
      if(prefixesInOrder.Count < 2)
      {
        files[1].gameObject.SetActive(false);
        var nav = files[0].button.navigation;
        nav.selectOnDown = null;
        files[0].button.navigation = nav;
      }

      udArrow.SetActive(prefixesInOrder.Count >= 2);

      // Prefixes are handed out in recency order, so files[0] shows the newest file; with no
      // files, no prefix is reassigned.
      for(int i = 0; i < prefixesInOrder.Count; ++i)
      {
        files[i].SetPrefix(prefixesInOrder[i]);
      }

      foreach(var file in files)
      {
        file.Init();
      }
    }

    void Update()
    {
      // The delete menu opens only while one of this tape's own files is selected, so other tapes
      // ignore the press.
      if(input.GetButtonDown("MainMenu") && AnyFileSelected())
      {
        titleScreenUI.stateMachine.SetTrigger("Delete");
        deleteConfirmation.SetActive(true);
        StartCoroutine(UIHelper.ActivateThenSelect(deleteFirstOption));
      }
    }

    bool AnyFileSelected()
    {
      foreach(var file in files)
      {
        if(EventSystem.current.currentSelectedGameObject == file.gameObject)
          return true;
      }

      return false;
    }

    public void Back()
    {
      titleScreenUI.stateMachine.SetTrigger("BackButton");
    }

    public void HideDeleteConfirmation()
    {
      deleteConfirmation.SetActive(false);
    }

    public bool IsDeleteMenuOpen()
    {
      return deleteConfirmation.gameObject.activeInHierarchy;
    }

    public void DeleteFile()
    {
      CommonObjects.GetGlobal().gameSaver.DeleteFile(slot);

      Init();
      // The cursor memory is pointed at the first file because the second may now be hidden.
      titleScreenUI.LoadFileCursorMemory = files[0].gameObject;

      titleScreenUI.stateMachine.SetTrigger("BackButton");
    }
  }
}
