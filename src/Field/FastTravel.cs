/*
 * Lists the fast travel destinations the player can choose from and fires the warp cutscene.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;

namespace Field
{
    public class FastTravel : MonoBehaviour
    {
        [SerializeField]
        private List<FastTravelDestination> destinations;
        [SerializeField]
        private DialogueSystemTrigger warpCutscene;

        /// <summary>
        /// Reused buffer sized in Awake. GetActiveFastTravelDestinations clears and refills it and
        /// returns this same list on every call, so a caller that keeps the result sees it change
        /// on the next call.
        /// </summary>
        private List<FastTravelDestination> destinationsPrealloc;

        private void Awake() {
            destinationsPrealloc = new List<FastTravelDestination>(destinations.Count);
        }

        /// <summary>
        /// Skips the current destination and any destination whose GameObject is inactive in the
        /// hierarchy; passing null skips only the inactive ones.
        /// </summary>
        public List<FastTravelDestination> GetActiveFastTravelDestinations(FastTravelDestination current) {
            destinationsPrealloc.Clear();
            foreach(var dest in destinations) {
                if (dest != current && dest.gameObject.activeInHierarchy) {
                    destinationsPrealloc.Add(dest);
                }
            }
            return destinationsPrealloc;
        }

        public void LaunchWarpCutscene() {
            warpCutscene.Fire(transform);
        }
    }
}
