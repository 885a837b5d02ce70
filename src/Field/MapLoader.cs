using System.Threading.Tasks;
using UnityEngine;
using PixelCrushers.DialogueSystem;

using Global;

namespace Field
{
    public class MapLoader : MonoBehaviour
    {
        // Track previous area
        public string PreviousArea { get; set; }
        /// <summary>
        /// Portrait actors loaded for the previous area, compared against the new area's list.
        /// </summary>
        private string[] prevAreaActors;

        // Boolean for cutscene squelch
        private static bool squelchEnterCutscene;

        // Delimiters to split the actor strings up on
        private char[] actorSplitDelimiters;

        // Set up the references and variables of our object
        private void Awake()
        {
            PreviousArea = "";
            prevAreaActors = new string[0];
            squelchEnterCutscene = false;
            actorSplitDelimiters = new char[] { ';' };

            // Lets dialogue Lua query the squelch flag; unregistered on disable.
            LuaHelper.Register("IsEnterCutsceneSquelched", this);
        }

        // Unregister the Lua callbacks
        void OnDisable()
        {
            LuaHelper.Unregister("IsEnterCutsceneSquelched");
        }

        // Return whether to squelch cutscene when entering the area
        public bool IsEnterCutsceneSquelched() { return squelchEnterCutscene; }

        // Squelch the cutscene when entering
        public void SquelchEnterCutscene()
        {
            squelchEnterCutscene = true;
        }

        // Get the name of the area
        public static string GetAreaEntityName()
        {
            // Database item names are "[Area] " plus the current area name.
            return $"[Area] {DialogueLua.GetVariable("Common.CurrentArea").AsString}";
        }

        /// <summary>
        /// Two-step lookup: current area name, then the "Music.&lt;area&gt;" variable holding the
        /// track name.
        /// </summary>
        public static string GetAreaMusicTrack()
        {
            string base_path = "Music.";

            // Get the museTag lookup value from our town, and then from the init track
            // After this, we should have the name of the track to switch to
            Lua.Result track = DialogueLua.GetVariable("Common.CurrentArea");
            track = DialogueLua.GetVariable(base_path + track.AsString);

            // Get the music track
            return track.AsString;
        }

        // Handle asynchronously loading in actors from a new area
        // Also unload previously loaded-in actors no in this new area
        public async Task NewAreaLoadAsync()
        {
            // If we didn't move, no need to update the portraits
            if (DialogueLua.GetVariable("Common.CurrentArea").AsString != PreviousArea)
            {
                // Cached character info is dropped so lookups pick up the new area's portraits.
                if (DialogueManager.instance != null && DialogueManager.instance.conversationModel != null)
                {
                    DialogueManager.instance.conversationModel.ClearCharacterInfoCache();
                }

                // Zero the pour count
                DialogueLua.SetVariable("Hoho.Drink", 0);

                // Get this area's entity from the database
                string temp = ((Asset)DialogueManager.MasterDatabase.GetItem(GetAreaEntityName()))
                    .LookupValue("ActorMappings");

                // Split the string up into an array
                var areaActors = temp.Split(actorSplitDelimiters, System.StringSplitOptions.RemoveEmptyEntries);

                // Async unload the actors from the previous area that are no longer needed
                foreach (string actorStr in System.Linq.Enumerable.Except(prevAreaActors, areaActors))
                {
                    Actor actor = DialogueManager.MasterDatabase.GetActor(actorStr, true);
                    actor.UnloadPortraitSprite();
                }

                // Load in the portraits of the actors in this area
                await Task.WhenAll(
                    System.Linq.Enumerable.Select(areaActors,
                        actorStr => DialogueManager.MasterDatabase.GetActor(actorStr, true).LoadMainPortraitSprite()));

                // Set this as this area's actors
                prevAreaActors = areaActors;
            }
        }

        // After the map has warped, do some stuff on map
        public void PostWarp()
        {
            // Unsquelch cutscenes
            squelchEnterCutscene = false;

            // Get the player and their game object
            FieldPlayer player = CommonObjects.GetFieldPlayer();
            GameObject playerObj = player.gameObject;

            // Potentially update the facing direction
            if (DialogueLua.GetVariable("Common.WarpChangeFacing").AsBool)
            {
                player.entity.SetFacing(DialogueLua.GetVariable("Common.WarpFacing").AsFloat);
            }

            playerObj.SetLayerChildren(
                DialogueLua.GetVariable("Common.WarpDestinationLayer").AsString);

            playerObj.SetSortingLayerChildren(
                DialogueLua.GetVariable("Common.WarpDestinationSortLayer").AsString);

            Logging.GetComponent<IndoorBlackEffects>(GameObject.FindWithTag("Black")).ResetValues();

            if (DialogueLua.GetVariable("Common.WarpIndoors").AsBool)
            {
                // The indoor object is found by scene name from the warp variables.
                Indoors indoorsRef = Logging.GetComponent<Indoors>(GameObject.Find(DialogueLua.GetVariable("Common.WarpIndoorObject").AsString));

                string roomName = DialogueLua.GetVariable("Common.WarpIndoorRoomObject").AsString;

                Transform roomTransform = indoorsRef.transform.GetNamedChildRecursive(roomName);
                // A missing room is only logged; the next line then throws on the null transform.
                if ( roomTransform == null )
                {
                    Debug.LogError("Indoor room child " + roomName + " not found on parent object "  + indoorsRef.name);
                }

                IndoorRoom indoorRef = Logging.GetComponent<IndoorRoom>(roomTransform.gameObject);
                indoorsRef.Enter(indoorRef);
            }

            if (DialogueLua.GetVariable("Common.WarpAutosave").AsBool)
            {
                CommonObjects.GetGlobal().saveMessage.ShowSaveMessage();
            }
        }

    }
}
