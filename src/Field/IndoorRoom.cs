/*
 * Controls one room of an indoor section. Indoors calls Enter() for the first room and
 * Enter(prevRoom) to move between rooms. Entering shows this room's black mask, moves its
 * renderers to the front indoor layers and starts a timed hand-off that re-layers the previous
 * room. Each room also keeps objects whose active state is toggled on enter and exit, either at
 * once (PreFade) or after the fade (PostFade). The toggles are first stored as data, and SyncFlips
 * then applies them to the objects. Every timed step in this room lasts one eighth of a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Global;

namespace Field
{

    /// <summary>
    /// Enter, DelayThenTurnOff and FadeOutSprites all drive the SpriteGroup on this same object.
    /// </summary>
    [RequireComponent(typeof(SpriteGroup))]
    public class IndoorRoom : MonoBehaviour
    {

        [SerializeField]
        private SpriteMask innerBlackMask;
        public SpriteMask InnerBlackMask { get { return innerBlackMask; } }

        [Tooltip("This is used to read the main background sorting layer for this room.")]
        [SerializeField]
        private Renderer mainBGGraphic;

        [Tooltip("\"Floor #\" system logically groups together a bunch of rooms together for what to fade in vs. out upon entry.")]
        [SerializeField]
        private int floor;
        public int Floor { get { return floor; } }


        /// <summary>
        /// Index into the layer-set lists in Indoors, read at Start from mainBGGraphic's sorting
        /// layer. For example, BehindIndoorObjects2 gives 2, and a name outside the behind sets
        /// gives -1.
        /// </summary>
        public int SortingOrder { get; private set; }


        [Tooltip("If this is checked, everything underneath this SpriteGroup will FADE IN upon entering the room."
            + "ALSO this same checkbox will fade OUT everything upon exiting the Indoors section.")]
        [SerializeField]
        private bool fadeInOnEnter;

        [Tooltip("All objects in this list shall FLIP their active status upon both entering and exiting this room.")]
        [SerializeField]
        private List<GameObject> objectsToFlipActive;
        /// <summary>
        /// Each entry's active flag holds the pending state. The Flip methods toggle it, and
        /// SyncFlips copies it onto the object.
        /// </summary>
        public List<Indoors.FlipObjectData> flipObjectData;


        private IndoorBlackEffects black;
        private GameObject playerObj;
        private Coroutine transitionCoroutine;
        private SpriteGroup spriteGroup;

        // Start is called before the first frame update
        private void Start()
        {
            black = Logging.GetComponent<IndoorBlackEffects>(GameObject.FindWithTag("Black"));
            playerObj = CommonObjects.GetFieldPlayer().gameObject;
            spriteGroup = this.GetComponent<SpriteGroup>();

            SortingOrder = Indoors.GetSortingOrder(mainBGGraphic.sortingLayerName);


            //NEW SYSTEM
            foreach (var data in this.flipObjectData)
            {
                // Seeding from the current state makes the first toggle invert what is actually
                // shown.
                data.active = data.obj.activeInHierarchy;
            }
        }


        private IEnumerator Transition(IndoorRoom prevRoom)
        {
            //if prevRoom.SortingOrder < SortingOrder THEN
            if (prevRoom.SortingOrder < this.SortingOrder)
            {
                // The previous room sits behind this one (it has a lower order), so it is lifted
                // to the high indoor layers during the fade. Otherwise it goes straight to the
                // front pair for its order.
                prevRoom.SetLayers(("IndoorHighBackground", "IndoorHighObjects"));
            }
            else
            {
                prevRoom.SetLayers(Indoors.frontLayerSets);
            }



            //NEW SYSTEM

            FlipObjectsEnter(flipObjectData, Indoors.TransitionType.PreFade);
            FlipObjectsExit(prevRoom.flipObjectData, Indoors.TransitionType.PreFade);
            // Applies the PreFade toggles of both rooms immediately.
            SyncFlips();
            prevRoom.SyncFlips();

            // The PostFade toggles are stored now but only reach the objects at the sync after the
            // wait. If this coroutine is stopped early, the next SyncFlips on either room still
            // applies them.
            FlipObjectsEnter(flipObjectData, Indoors.TransitionType.PostFade);
            FlipObjectsExit(prevRoom.flipObjectData, Indoors.TransitionType.PostFade);
            yield return new WaitForSeconds(1.00f / 8);

            SyncFlips();
            prevRoom.SyncFlips();



            // After the fade, the previous room settles on the front pair for its order. Its inner
            // mask is then hidden and reset to IndoorBlack1 at both ends.
            prevRoom.SetLayers(Indoors.frontLayerSets);
            prevRoom.innerBlackMask.gameObject.SetActive(false);
            prevRoom.innerBlackMask
                .SetMaskLayerIDChildren(SortingLayer.NameToID("IndoorBlack1"), SortingLayer.NameToID("IndoorBlack1"));

        }

        /// <summary>
        /// Room-to-room entry. It runs the shared Enter steps and cross-fades the two inner masks.
        /// It then stops the coroutines of both rooms, so an older Transition or turn-off delay
        /// cannot overwrite the Transition started here.
        /// </summary>
        public void Enter(IndoorRoom prevRoom)
        {
            Enter();
            black.FadeInners(innerBlackMask, prevRoom.innerBlackMask);

            //! StopAllCoroutine before we start our Transition co-routine
            StopAllCoroutines();
            prevRoom.StopAllCoroutines();
            transitionCoroutine = StartCoroutine(Transition(prevRoom));
        }

        /// <summary>
        /// Steps shared by both entry paths: show this room's mask, lift its renderers to the
        /// indoor front layers and put the player's objects on this room's physics layer. Rooms
        /// marked fadeInOnEnter restart from alpha 0 and fade in over 0.125 s.
        /// </summary>
        public void Enter()
        {
            StopAllCoroutines(); //# should never happen
            innerBlackMask.gameObject.SetActive(true);
            BringToFront();
            playerObj.SetLayerChildren(this.gameObject.layer);
            if ( fadeInOnEnter )
            {
                spriteGroup.SetActive(true);
                spriteGroup.SetAlphas(0);
                spriteGroup.FadeIn(1.00f / 8);
            }
        }

        /// <summary>
        /// Turns the group off only after the 0.125 s fade-out started in FadeOutSprites has had
        /// time to finish.
        /// </summary>
        private IEnumerator DelayThenTurnOff()
        {
            yield return new WaitForSeconds(1.00f / 8);
            spriteGroup.SetActive(false);
        }

        /// <summary>
        /// Called when leaving the indoor section. Only rooms marked fadeInOnEnter fade out and are
        /// then switched off.
        /// </summary>
        public void FadeOutSprites()
        {
            if ( fadeInOnEnter )
            {
                spriteGroup.FadeOut(0.0f, 1.00f / 8);
                StartCoroutine(DelayThenTurnOff());
            }
        }







        /// <summary>
        /// Toggles the pending flag of each entry whose enter timing equals transition; objects
        /// change only when SyncFlips runs. Example: an entry that was active at Start with enter
        /// PostFade becomes false here, but stays visible until the delayed sync.
        /// </summary>
        public static void FlipObjectsEnter(List<Indoors.FlipObjectData> flipObjectData, Indoors.TransitionType transition)
        {
            foreach (var data in flipObjectData)
            {
                if (data.enter == transition)
                {
                    data.active = !data.active;
                }
            }
        }

        /// <summary>
        /// Same as FlipObjectsEnter, but matched on each entry's exit timing, so one object can
        /// flip at different moments on entry and on exit.
        /// </summary>
        public static void FlipObjectsExit(List<Indoors.FlipObjectData> flipObjectData, Indoors.TransitionType transition)
        {
            foreach (var data in flipObjectData)
            {
                if (data.exit == transition)
                {
                    data.active = !data.active;
                }
            }
        }

        /// <summary>
        /// Only sets each object to its pending flag, so a repeat call with no toggle in between
        /// changes nothing.
        /// </summary>
        public void SyncFlips()
        {
            foreach (var data in this.flipObjectData)
            {
                data.obj.SetActive(data.active);
            }
        }


        public void BringToFront()
        {
            // Passing true includes renderers on inactive children, so hidden parts are re-layered
            // too.
            Renderer[] groupChildren = this.GetComponentsInChildren<Renderer>(true);

            foreach (Renderer child in groupChildren)
            {
                //CASEIF: This sprite layer is on one of the two BackGround sorting layers (contains the word
                //        "Background")
                string coolLayer = child.sortingLayerName.Contains("Background") ?
                    "IndoorBackground" : "IndoorObjects";

                // Any layer name containing Background maps to IndoorBackground and every other
                // name to IndoorObjects. For example, FrontIndoorBackground1 becomes
                // IndoorBackground.
                GameObjectHelper.SetSortingLayer(child, coolLayer);
            }
        }

        /// <summary>
        /// Uses the same Background/other split as BringToFront, but targets a pair given by the
        /// caller.
        /// </summary>
        public void SetLayers((string bgLayer, string objLayer) layerSet)
        {
            Renderer[] groupChildren = this.GetComponentsInChildren<Renderer>(true);

            foreach (Renderer child in groupChildren)
            {
                //CASEIF: This sprite layer is on one of the two BackGround sorting layers (contains the word
                //        "Background")
                string coolLayer = child.sortingLayerName.Contains("Background") ?
                    layerSet.bgLayer : layerSet.objLayer;

                GameObjectHelper.SetSortingLayer(child, coolLayer);
            }
        }

        public void SetLayers(List<(string bgLayer, string objLayer)> layerSets)
        {
            // Picks the pair at this room's SortingOrder. A room with order 2 gets the third pair,
            // FrontIndoorBackground2 and FrontIndoorObjects2, from frontLayerSets.
            SetLayers(layerSets[SortingOrder]);
        }


    }
}
