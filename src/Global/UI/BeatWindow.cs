/*
 * Shows one of three panels for a beat item. The lock panel shows when the beat has an
 * UpgradedBeat. Otherwise, the signature flavor text shows when SignatureBool is set, and the
 * enemy stats show when it is not. After Load exactly one panel is active. Hide turns all three
 * off.
 */
using Field;
using Field.UI;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Global.UI
{
    public class BeatWindow : MonoBehaviour
    {
        [SerializeField] private GameObject signatureContainer, lockContainer, enemyStatsContainer;
        [SerializeField] private TextMeshProUGUI signatureText, enemyName;
        [SerializeField] private Image vinylPortrait;
        [SerializeField] private StatsWindow enemyStatsWindow;
        
        public void Load(Item beat)
        {
            bool isSignature = beat.LookupBool("SignatureBool");
            Item upgradedBeat = DialogueManager.MasterDatabase.GetSlot(beat, "UpgradedBeat");
            // A beat that has an upgrade and is also a signature shows only the lock panel.
            bool showSignature = upgradedBeat == null && isSignature;
            bool showStats = upgradedBeat == null && !isSignature;
            
            signatureContainer.SetActive(showSignature);
            enemyStatsContainer.SetActive(showStats);
            lockContainer.SetActive(upgradedBeat != null);

            // Text in the panels that stay hidden is not refreshed, so it keeps content from an
            // earlier beat.
            if (showSignature)
                signatureText.text = beat.LookupValue("SigFlavorText");
            else if (showStats)
            {
                // The enemy's stats come from the party's statsCache, built from the beat's
                // EnemySlot item, and are then pushed into the stats window.
                Item enemyItem = DialogueManager.MasterDatabase.GetSlot(beat, "EnemySlot");
                enemyName.text = enemyItem.LookupValue("DisplayName");
                vinylPortrait.sprite = CommonObjects.GetGlobalSprite(enemyItem, "StavePortrait");
                Core.Stats enemyStats = CommonObjects.GetParty().statsCache.LoadFromItem(enemyItem);
                enemyStatsWindow.RefreshStats(enemyStats);
            }
        }

        public void Hide()
        {
            signatureContainer.SetActive(false);
            enemyStatsContainer.SetActive(false);
            lockContainer.SetActive(false);
        }
    }
}
