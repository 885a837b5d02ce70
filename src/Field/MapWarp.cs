/*
 * Stages a warp. PrimeWarp writes the destination and arrival settings into Dialogue System Lua
 * variables, records the current area as the map loader's previous area, switches the current area
 * and map, and can walk the player toward a point. MapLoader.PostWarp later reads the Common.Warp
 * values to apply facing, layers, the indoor room and the autosave.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

namespace Field
{
	public class MapWarp : MonoBehaviour
	{
		public string destinationMap;
		public string destinationObject;
		public string destinationArea;
		/// <summary>
		/// These defaults match the layer and sorting layer that Indoors.Exit gives the player
		/// outside.
		/// </summary>
		public string destinationLayer = "Default";
		public string destinationSortingLayer = "Objects";
		public bool changeFacing = true;
		public int facing = -1;

		/// <summary>
		/// When set, PostWarp finds the object named indoorObject and enters its child room named
		/// indoorRoomObject.
		/// </summary>
		public bool indoors;
		public string indoorObject = "";
		public string indoorRoomObject = "";

		public bool fadeOut = true;
		public bool autosave = true;

		public bool crowdsurf;
		public bool ignoreQuickWarp;

		[Tooltip("Moves the player toward this point while fading out.")]
		public Transform movePlayerTo; 

		public void PrimeWarp()
		{
			// Set Lua variables
			DialogueLua.SetVariable("Common.WarpDestinationMap", destinationMap);
			DialogueLua.SetVariable("Common.WarpDestinationObject", destinationObject);
			DialogueLua.SetVariable("WarpDestinationArea", destinationArea);
			DialogueLua.SetVariable("Common.WarpChangeFacing", changeFacing);
			DialogueLua.SetVariable("Common.WarpFacing", facing);
			DialogueLua.SetVariable("Common.WarpIndoors", indoors);
			DialogueLua.SetVariable("Common.WarpIndoorObject", indoorObject);
			DialogueLua.SetVariable("Common.WarpIndoorRoomObject", indoorRoomObject);
			DialogueLua.SetVariable("Common.WarpDestinationLayer", destinationLayer);
			DialogueLua.SetVariable("Common.WarpDestinationSortLayer", destinationSortingLayer);
			DialogueLua.SetVariable("Common.WarpFadeOut", fadeOut);
			DialogueLua.SetVariable("Common.WarpAutosave", autosave);
			// Stored as map@object; for example, map A and object B give A@B.
			DialogueLua.SetVariable("Common.LastWarpDestination", destinationMap + "@" + destinationObject);

			// Set new area data
			CommonObjects.GetFieldMain().mapLoader.PreviousArea
				= DialogueLua.GetVariable("Common.CurrentArea").AsString;
			// PreviousArea has to be read before CurrentArea is overwritten. Otherwise both match,
			// and NewAreaLoadAsync skips reloading portraits.
			DialogueLua.SetVariable("Common.CurrentArea", destinationArea);
			DialogueLua.SetVariable("Common.CurrentMap", destinationMap);

			// Tell the player to move toward the movePlayerTo destination.
			if (movePlayerTo != null)
			{
				var player = CommonObjects.GetFieldPlayer();
				// Move is given the vector from the player to the target, not the target's
				// position.
				var offset = movePlayerTo.transform.position - player.transform.position;
				player.entity.Move(offset, player.NormalSpeed);
			}

			CommonObjects.GetFieldMain().skipButton.Clear();
		}
	}
}
