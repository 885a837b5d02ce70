/*
 * Keeps at most one active pet, chosen from pre-placed pet objects keyed by CodeName. SummonPet
 * wires the pet's action bar to the UI and the player stave and gives it a fresh combatant.
 * UpdateCurrentPet fills that bar with frame time and, when it is full, queues an AI-chosen
 * action; ClearPet hides the pet again.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace Combat
{
    [RequireComponent(typeof(CombatMain))]
    public class Pets : MonoBehaviour
    {
        private CombatMain main;
        [SerializeField] private StringGameObjectDictionary pets;
        [SerializeField] private string petBonusName;
        [System.NonSerialized] public Item petBonus;


        public Pet currentPet { get; private set; }


        private void Awake()
        {
            petBonus = DialogueManager.MasterDatabase.GetItem(petBonusName);
            main = GetComponent<CombatMain>();
            currentPet = null;
        }


        public void UpdateCurrentPet()
        {
            if (currentPet != null)
            {
                // When the bar is full it restarts, and the AI picks an action from the pet item's
                // CodeName with null as its second argument; the action is queued like any other
                // interruption.
                currentPet.WorldComb.actionBar.UpdateTime(UnityEngine.Time.deltaTime, currentPet.WorldComb);
                if (currentPet.WorldComb.actionBar.IsFull())
                {
                    currentPet.WorldComb.actionBar.ResetTimer();

                    string petAction = currentPet.articyItem.LookupValue("CodeName");
                    ActionInterruption interr = main.ai.ChooseEnemyAction(petAction, null, currentPet.WorldComb);
                    main.interruptionQueue.QueueInterruption(interr);
                }
            }
        }


        public void RecomputeStats()
        {
            if (currentPet != null)
            {
                currentPet.RecomputeStats();
            }
        }


        public void SummonPet(Item petItem)
        {
            if (currentPet != null)
            {
                // Summoning over an existing pet only deactivates the old object; pet objects are
                // reused, never instantiated here.
                currentPet.gameObject.SetActive(false);
            }

            string codeName = petItem.LookupValue("CodeName");
            currentPet = Logging.GetComponent<Pet>(pets[codeName]);
            currentPet.articyItem = petItem;
            currentPet.gameObject.SetActive(true);

            currentPet.WorldComb.actionBar.SliderRef = main.ui.petActionBar;
            currentPet.WorldComb.actionBar.SliderRef.gameObject.SetActive(true);
            currentPet.WorldComb.actionBar.StaveRef = main.playerStave;
            currentPet.WorldComb.actionBar.Init();
            // The bar's action time starts at the pet's staveOffset, which is assigned after Init.
            currentPet.WorldComb.actionBar.ActionTime = currentPet.staveOffset;

            currentPet.WorldComb.actionBar.SyncSliderPositionOnUI();
            main.ui.LoadPetStaveIcon(petItem, currentPet.stavePortrait);


            // Base stats come from the item that CheckUpgradedPet returns for this pet, and
            // current stats are loaded from that base.
            Core.Combatant newCombatant = new Core.Combatant(main.damCalc.playerStatCap);
            Item specialPet = main.special.CheckUpgradedPet(petItem);
            newCombatant.Base = main.party.statsCache.LoadFromItem(specialPet);
            newCombatant.Current.LoadFromStats(newCombatant.Base);
            currentPet.WorldComb.CombatantRef = newCombatant;
        }


        /// <summary>
        /// Expects a pet to be out; it hides the pet and its UI slider and clears currentPet.
        /// </summary>
        public void ClearPet()
        {
            currentPet.gameObject.SetActive(false);
            currentPet.WorldComb.actionBar.SliderRef.gameObject.SetActive(false);
            currentPet = null;
        }
    }
}
