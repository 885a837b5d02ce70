/*
 * Passes stat loads to every StatDisplay component on this same GameObject, found with
 * GetComponents rather than among its children.
 */
namespace Field.UI
{
    using Core;
    using UnityEngine;

    public class StatsWindow: MonoBehaviour
    {
        public void RefreshStats(Stats st)
        {
            var statDisplays = GetComponents<StatDisplay>();

            foreach (var display in statDisplays)
            {
                display.LoadStat(st);
            }
        }

        public void LoadComparisons(Stats preEquip, Stats postEquip)
        {
            // When the two stats are equal, comparison is skipped and the displays fall back to
            // the selected character's current stats.
            if (preEquip.Equals(postEquip))
            {
                ClearComparisons();
                return;
            }
            
            var statDisplays = GetComponents<StatDisplay>();
            
            foreach (var display in statDisplays)
            {
                display.LoadComparison(preEquip, postEquip);
            }
        }

        public void ClearComparisons()
        {
            // Refreshes from the current stats of the gear screen's selected character, not from
            // any Stats passed earlier, and then hides every comparison marker.
            var ui = CommonObjects.GetMainMenuUI();
            RefreshStats(ui.gear.charSelector.GetSelectedCharacter().CombatantRef.Current);
            
            var statDisplays = GetComponents<StatDisplay>();

            foreach (var display in statDisplays)
            {
                display.ClearComparison();
            }
        }
    }
}
