/*
 * Central hub for the combat screen's widgets. It holds scene references to the turn menu,
 * action-bar sliders, character panels, glam bar, swap bumpers, playlist entries and name plate,
 * and offers small methods that other combat code calls to update them. Start caches the party,
 * creates the cursor list, enables direct swapping only for parties of three or more, and resets
 * the bumpers and playlist. Cursors and damage numbers are cloned from templates under each
 * template's own parent. World positions are mapped to canvas coordinates through cam and canvas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Global;
using UnityEngine.UI;
using Global.UI;
using TMPro;
using ArticyEnums;
using PixelCrushers.DialogueSystem;
using Core;

namespace Combat.UI
{
    public class CombatUI : MonoBehaviour
    {
        /// <summary>
        /// These values are sent as integers to the bumper animators' BumperVisibility parameter,
        /// so Hidden is 0, Shown is 1 and Inactive is 2; reordering them changes what the animators
        /// receive.
        /// </summary>
        public enum BumperVisibility
        {
            Hidden,
            Shown,
            Inactive,
        }

        public TurnMenu turnMenu;

        /// <summary>
        /// Prototype objects; clones are created under the same parent, so they share its place in
        /// the canvas hierarchy.
        /// </summary>
        public GameObject cursorTemplate;
        public GameObject normalDamageTemplate;
        public GameObject staveDamageTemplate;

        public Slider playerActionBar;
        public Slider petActionBar;
        public Slider enemyActionBar;
        public Transform enemyActionBarParent;
        public List<CharacterPanel> charPanels;
        public RectTransform canvas;
        public Camera cam;

        public VictoryWindow victoryWindow;

        public LiveNumberBar glamBar;
        public Animator swapLeftBumper;
        public Animator swapRightBumper;
        public DirectSwapUI directSwapUI;

        public List<PlaylistMenuItem> playlistMenuItems;
        public GameObject playlistContainer;

        public GameObject namePlateContainer;
        public TextMeshProUGUI namePlateText;
        public RectTransform lockDestination;
        public RectTransform keyUI;
        public float namePlateShowTime;
        public float namePlateDelayTime;

        private Party party;
        /// <summary>
        /// Cursors created by AddCursor stay in this list until ClearCursors destroys them;
        /// CursorSelectSingle always moves the entry at index 0.
        /// </summary>
        private List<GameObject> cursors;

        void Start()
        {
            party = CommonObjects.GetParty();
            cursors = new List<GameObject>(10);
            // Checked once at Start, so the direct-swap widget stays disabled for the whole battle
            // when fewer than three characters are present.
            directSwapUI.enabled = party.Chars.Count >= 3;

            // Each battle starts with the bumpers hidden and an empty, inactive playlist.
            SetSwappingActive(BumperVisibility.Hidden);
            ClearPlaylist();
        }

        public void LoadPlayerStaveIcon(Item player, Item activeClass)
        {
            // Puts the player's CombatPortrait on the slider handle and tints the background with
            // the hex ClassColor of the active class.
            var staveSlider = Logging.GetComponent<StaveSlider>(playerActionBar.gameObject);
            staveSlider.handleIcon.sprite = CommonObjects.GetGlobalSprite(player, "CombatPortrait");
            var hexcode = activeClass.LookupValue("ClassColor");
            UIHelper.SetImageColor(staveSlider.backgroundColor, hexcode.ToColor());
        }

        public void LoadPetStaveIcon(Item pet, Sprite stavePortrait)
        {
            var staveSlider = Logging.GetComponent<StaveSlider>(petActionBar.gameObject);
            staveSlider.handleIcon.sprite = stavePortrait;
        }

        public void UpdateCharacterPanels()
        {
            // Every panel for a party member first loses the active highlight and is refreshed,
            // and then only the active index is highlighted. charPanels must hold at least as many
            // entries as the party has characters.
            for(int i = 0; i < party.Chars.Count; ++i)
            {
                charPanels[i].SetActiveChar(false);
                charPanels[i].UpdateCharacter();
            }
            charPanels[party.ActiveIndex()].SetActiveChar(true);
        }

        public GameObject AddCursor()
        {
            // The clone is activated explicitly, so it shows whatever the template's own active
            // state is.
            var go = Instantiate(cursorTemplate, cursorTemplate.transform.parent);
            go.SetActive(true);
            cursors.Add(go);
            return go;
        }

        public void CursorSelect(GameObject cursor, WorldCombatant worldObject)
        {
            var rect = cursor.GetComponent<RectTransform>();
            // The cursor sits at the combatant's position plus its cursorOffset, converted from
            // world space into the canvas's anchored coordinates through cam.
            var newPos = MathHelper.WorldToCanvas(cam, canvas, worldObject.transform.position + worldObject.cursorOffset);
            rect.anchoredPosition = newPos;
        }

        public void CursorSelectSingle(WorldCombatant worldObject)
        {
            // Requires at least one cursor from AddCursor; any further cursors are left where they
            // are.
            CursorSelect(cursors[0], worldObject);
        }

        public void ClearCursors()
        {
            // Destroy every clone first and then empty the list, so no references to destroyed
            // objects remain.
            foreach(var go in cursors)
            {
                Destroy(go);
            }
            cursors.Clear();
        }

        public void ShowCursors(bool show)
        {
            foreach(var cursor in cursors)
            {
                cursor.SetActive(show);
            }
        }

        /// <summary>
        /// The caller chooses the template, for example normalDamageTemplate or
        /// staveDamageTemplate. The clone destroys itself after its own duration, and the returned
        /// script lets the caller re-sync its position in the meantime.
        /// </summary>
        public DamageNumber SpawnAndShowDamageNumber(Vector3 position, string numbers, GameObject dmgTemplate, WeakGuard weakGuard, DamageHealing damHealing, FormulaApplication app)
        {
            var dmgObj = Instantiate(dmgTemplate, dmgTemplate.transform.parent);
            var dmgScript = dmgObj.GetComponent<DamageNumber>();
            dmgScript.Show(position, numbers, weakGuard, damHealing, app);
            return dmgScript;
        }

        public Slider CloneEnemySlider(Item enemy)
        {
            // Each enemy gets its own clone of the enemy bar under enemyActionBarParent, with the
            // enemy's StavePortrait sprite on the handle.
            var slider = Instantiate(enemyActionBar, enemyActionBarParent);
            Logging.GetComponent<StaveSlider>(slider.gameObject).handleIcon.sprite = CommonObjects.GetGlobalSprite(enemy, "StavePortrait");
            return slider;
        }

        public void SetGlam(int amount, int max)
        {
            glamBar.SetDestination(amount, max);
            // IsFull is true only on an exact match: 100 of 100 sets it, while 99 of 100 clears
            // it.
            Logging.GetComponent<Animator>(glamBar.gameObject).SetBool("IsFull", amount == max);
        }

        public void SetSwappingActive(BumperVisibility visibility)
        {
            swapLeftBumper.SetInteger("BumperVisibility", (int)visibility);
            swapRightBumper.SetInteger("BumperVisibility", (int)visibility);
        }

        public void ClearPlaylist()
        {
            foreach(var item in playlistMenuItems)
            {
                item.Show(false);
            }
            playlistContainer.SetActive(false);
        }

        public void ClearDownToMixIndex()
        {
            var combatMain = CommonObjects.GetCombatMain();
            // MixIndex is the number of playlist entries to keep, so entries from that index
            // onward are hidden. For example, MixIndex 2 with five items hides items 2, 3 and 4. A
            // value of zero or less clears everything, container included.
            var index = combatMain.turnMenuAnim.GetInteger("MixIndex");
            if(index <= 0)
            {
                ClearPlaylist();
                return;
            }

            for(int i = index; i < playlistMenuItems.Count; ++i)
            {
                playlistMenuItems[i].Show(false);
            }
        }

        /// <summary>
        /// Coroutine that must be started with StartCoroutine. WaitForSeconds counts scaled time,
        /// so a reduced time scale keeps the plate up longer.
        /// </summary>
        public IEnumerator ShowNamePlate(string text, float duration)
        {
            UIHelper.SetText(namePlateText, text);
            namePlateContainer.SetActive(true);
            yield return new WaitForSeconds(duration);
            namePlateContainer.SetActive(false);
        }
    }
}
