/*
 * Coordinates a whole indoor section. Enter(room) switches to the interior view, EnterRoom moves
 * between rooms and Exit restores the exterior. currentRoom links these calls: it is null outside,
 * set by Enter, replaced by EnterRoom and cleared by Exit. Enter and Exit fade the black overlays,
 * swap every room between the front and behind layer-set lists, and apply flip toggles in two
 * stages, the second after a 0.125 s coroutine. The static lists also give each IndoorRoom its
 * sorting order index.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Global;

namespace Field
{
    public class Indoors : MonoBehaviour
    {
        /// <summary>
        /// PreFade flips happen at once; PostFade flips happen after the eighth-second fade.
        /// </summary>
        public enum TransitionType
        {
            PreFade,
            PostFade,
        }

        [System.Serializable]
        public class FlipObjectData
        {
            public GameObject obj;
            public TransitionType enter; 
            public TransitionType exit;
            /// <summary>
            /// Runtime-only pending state, seeded from the object's active state at Start.
            /// </summary>
            [System.NonSerialized]
            public bool active;
        }


        [Tooltip("Used for indoor objects that show through windows & open doors to still block objects on the outside that are BEHIND " +
            "the entire indoor section (e.g. to block the player's graphic if they are OUTSIDE & BEHIND Ian's house, Ian's FRIDGE will need " +
            "to show OVER the player unlike the sorting layers would have you believe)")]
        [SerializeField]
        private SpriteMask indoorObjectsMask;

        [Tooltip("Upon entry into this indoor section, the very first room you enter into by default (can override).")]
        public IndoorRoom initialInterior;


        [Tooltip("Everything on the entire exterior must be present in this group or it will not fade in / out.")]
        [SerializeField]
        private SpriteGroup exterior;


        [Tooltip("Pulls the sorting ORDER #, will set the indoor objects mask sorting order to this value upon exit.")]
        [SerializeField]
        private Renderer exteriorMainGraphic;



        public List<FlipObjectData> flipObjectData;


        private IndoorBlackEffects black;
        private Coroutine postFadeFlipsCoroutine;


        /// <summary>
        /// Null until Enter and again after Exit. EnterRoom compares against it to ignore
        /// re-entering the same room.
        /// </summary>
        private IndoorRoom currentRoom;
        /// <summary>
        /// Collected once at Start. Without includeInactive, rooms on objects inactive at that
        /// moment are left out, so they are never faded or re-layered here.
        /// </summary>
        private IndoorRoom[] allRooms;
        private string indoorLayer;

        /// <summary>
        /// Index i in either list is a room's sorting order. Rooms use the behind pairs while the
        /// player is outside and the front pairs while inside.
        /// </summary>
        public static readonly List<(string, string)> behindLayerSets = new()
        {
            ("BehindIndoorBackground0", "BehindIndoorObjects0"),
            ("BehindIndoorBackground1", "BehindIndoorObjects1"),
            ("BehindIndoorBackground2", "BehindIndoorObjects2"),
            ("BehindIndoorBackground3", "BehindIndoorObjects3")
        };

        public static readonly List<(string, string)> frontLayerSets = new()
        {
            ("FrontIndoorBackground0", "FrontIndoorObjects0"),
            ("FrontIndoorBackground1", "FrontIndoorObjects1"),
            ("FrontIndoorBackground2", "FrontIndoorObjects2"),
            ("FrontIndoorBackground3", "FrontIndoorObjects3")
        };

        public static int GetSortingOrder(string sortingLayerName)
        {
            // Stays -1 when the name matches neither member of any behind pair.
            int order = -1;
            for (int i = 0; i < behindLayerSets.Count; i++)
            {
                var layerSet = behindLayerSets[i];
                // Either the background or the objects name of pair i yields order i. For example,
                // BehindIndoorBackground3 returns 3.
                if ( layerSet.Item1 == sortingLayerName || layerSet.Item2 == sortingLayerName )
                {
                    order = i;
                    break;
                }
            }
            return order;
        }



        private void Start()
        {
            this.black = Logging.GetComponent<IndoorBlackEffects>(GameObject.FindWithTag("Black"));

            //NEW SYSTEM
            foreach (var data in this.flipObjectData)
            {
                // Seeding from what is visible now makes the first flip invert the real state.
                data.active = data.obj.activeInHierarchy;
            }




            this.currentRoom = null;

            // Outside the section, the mask's front order matches the exterior graphic; Exit
            // restores the same value.
            indoorObjectsMask.frontSortingOrder = exteriorMainGraphic.sortingOrder;



            indoorLayer = LayerMask.LayerToName(initialInterior.gameObject.layer);


            allRooms = GetComponentsInChildren<IndoorRoom>();
        }




        /// <summary>
        /// Shared fade for entering (alpha 0 to 1) and leaving (1 to 0). It fades the outer black
        /// and inner0 over 0.125 s, moves the player's renderers to the given sorting layer and
        /// sets the mask's front order.
        /// </summary>
        public void IndoorTransition(
            float fromAlpha, float toAlpha,
            string playerSortingLayer, int objectMaskOrder)
        {
            GameObject player = CommonObjects.GetFieldPlayer().gameObject;

            black.FadeOuter(fromAlpha, toAlpha);
            SpriteGroup.FadeSprite(fromAlpha, toAlpha, (1.0f / 8), black.inner0);
            player.SetSortingLayerChildren(playerSortingLayer);
            indoorObjectsMask.frontSortingOrder = objectMaskOrder;
        }

        //NEW SYSTEM
        private void SyncFlips()
        {
            foreach (var data in this.flipObjectData)
            {
                data.obj.SetActive(data.active);
            }
        }


        /// <summary>
        /// Entry from outside. Rooms at or above the target on its floor are shown first. All rooms
        /// then switch to their front pairs, and only after that does currentRoom.Enter lift the
        /// entered room above them.
        /// </summary>
        public void Enter(IndoorRoom initialRoom)
        {
            currentRoom = initialRoom;

            ShowHigherRooms(currentRoom);

            black.inner0.gameObject.SetActive(true);
            this.SetLayers(frontLayerSets);
            currentRoom.Enter();
            // While inside, the entered room's mask spans IndoorBlack1 to IndoorBlack0. A room
            // left through Transition is reset to IndoorBlack1 at both ends.
            currentRoom.InnerBlackMask
                .SetMaskLayerIDChildren(SortingLayer.NameToID("IndoorBlack1"), SortingLayer.NameToID("IndoorBlack0"));

            // short.MaxValue is the top of the 16-bit sorting order range, so the mask covers
            // every order while the player is indoors.
            IndoorTransition(0.0f, 1.0f, "IndoorObjects", short.MaxValue);

            //This block fades out everything on exterior immediately, while BRINGING IT TO THE FRONT 
            exterior.gameObject.SetSortingLayerChildren("IndoorHighObjects");
            exterior.FadeOut(0.0f, 1.00f / 8);
            // Cancels a pending ExitPostFadeFlips. Its toggles are already stored, so the
            // SyncFlips below still applies them.
            StopAllCoroutines();

            //NEW SYSTEM
            IndoorRoom.FlipObjectsEnter(currentRoom.flipObjectData, TransitionType.PreFade);
            IndoorRoom.FlipObjectsEnter(this.flipObjectData, TransitionType.PreFade);

            // The PreFade enter toggles of the section and the room take effect now. PostFade ones
            // are stored next and applied by EnterPostFadeFlips.
            SyncFlips();
            currentRoom.SyncFlips();

            IndoorRoom.FlipObjectsEnter(currentRoom.flipObjectData, TransitionType.PostFade);
            IndoorRoom.FlipObjectsEnter(this.flipObjectData, TransitionType.PostFade);

            StartCoroutine(EnterPostFadeFlips());
        }

        /// <summary>
        /// Reads currentRoom when the wait ends, so it syncs whichever room the player is in at
        /// that time.
        /// </summary>
        private IEnumerator EnterPostFadeFlips()
        {
            yield return new WaitForSeconds(1.00f / 8);
            SyncFlips();
            currentRoom.SyncFlips();
        }


        /// <summary>
        /// Leaves the section. It reverses IndoorTransition and returns the player to the Default
        /// layer and Objects sorting layer. It then fades in the exterior and every other sprite
        /// group, and fades out the current room if it is a fade-in room.
        /// </summary>
        public void Exit()
        {

            IndoorTransition(1.0f, 0.0f,
                "Objects", exteriorMainGraphic.sortingOrder);
            this.black.inner0.gameObject.SetActive(false);
            SpriteGroup.SetAlpha(black.inner1, 0);
            CommonObjects.GetFieldPlayer().gameObject
                .SetLayerChildren("Default");

            // This block FADES ALL objects in the entire EXTERIOR COMPLEX to their opaque alpha, and sets as their FLIP the EXTERIOR layers
            exterior.gameObject.SetSortingLayerChildren("Objects");
            exterior.FadeIn(1.00f / 8);

            // Skipping the current room's group keeps it from fading in while FadeOutSprites fades
            // it out.
            SpriteGroup currSprGrp = Logging.GetComponent<SpriteGroup>(this.currentRoom.gameObject);
            foreach (SpriteGroup group in this.GetComponentsInChildren<SpriteGroup>())
            {
                if (group != currSprGrp)
                {
                    group.FadeIn(1.00f / 8);
                }
            }
            currentRoom.FadeOutSprites();

            // Every room returns to the behind pair for its order, and the left room's mask
            // becomes ExteriorBlack at both ends.
            this.SetLayers(behindLayerSets);
            this.currentRoom
                .InnerBlackMask
                .SetMaskLayerIDChildren(SortingLayer.NameToID("ExteriorBlack"), SortingLayer.NameToID("ExteriorBlack"));

            // The local copy keeps the room available to the flip steps and the delayed coroutine
            // after currentRoom is cleared.
            IndoorRoom prevRoom = currentRoom;
            currentRoom = null;
            // Cancels a pending EnterPostFadeFlips; its stored toggles are applied by the
            // SyncFlips calls below.
            StopAllCoroutines();

            //NEW SYSTEM
            IndoorRoom.FlipObjectsExit(prevRoom.flipObjectData, TransitionType.PreFade);
            IndoorRoom.FlipObjectsExit(this.flipObjectData, TransitionType.PreFade);

            SyncFlips();
            prevRoom.SyncFlips();

            IndoorRoom.FlipObjectsExit(prevRoom.flipObjectData, TransitionType.PostFade);
            IndoorRoom.FlipObjectsExit(this.flipObjectData, TransitionType.PostFade);

            StartCoroutine(ExitPostFadeFlips(prevRoom));
        }

        private IEnumerator ExitPostFadeFlips(IndoorRoom prevRoom)
        {
            yield return new WaitForSeconds(1.00f / 8);
            SyncFlips();
            prevRoom.SyncFlips();
        }



        /// <summary>
        /// Room change inside the section; entering the current room again does nothing.
        /// ShowHigherRooms runs before the room's Enter, so visibility follows the new room's floor
        /// and order.
        /// </summary>
        public void EnterRoom(IndoorRoom newRoom)
        {
            if ( newRoom == currentRoom ) { return; }
            ShowHigherRooms(newRoom);
            newRoom.Enter(currentRoom);
            currentRoom = newRoom;
        }

        /// <summary>
        /// Fades in rooms on the same floor whose order is at least the target's, and fades out all
        /// others. Example: with rooms of order 0, 1 and 2 on floor 1, entering order 1 shows 1 and
        /// 2 and hides 0 and every room on other floors.
        /// </summary>
        public void ShowHigherRooms(IndoorRoom room)
        {
            foreach (var loopRoom in allRooms)
            {
                SpriteGroup spriteGroup = loopRoom.GetComponent<SpriteGroup>();
                if ( loopRoom.Floor == room.Floor && loopRoom.SortingOrder >= room.SortingOrder )
                {
                    spriteGroup.FadeIn(1.00f / 8);
                }
                else
                {
                    spriteGroup.FadeOut(0.00f, 1.00f / 8);
                }
            }
        }

        //NOTE: This cumulative set for all rooms DOES get used upon an Exit() from Indoors
        public void SetLayers(List<(string bgLayer, string objLayer)> layerSets)
        {
            // Each room picks the pair at its own SortingOrder from the list.
            foreach (var loopRoom in allRooms)
            {
                loopRoom.SetLayers(layerSets);
            }
        }
    }
}
