/*
 * Turns Rewired actions into glyph text for whichever controller player 0 used last, and registers
 * this component with LuaHelper under three names. Awake takes the last active controller, or the
 * keyboard if there is none, and input events and connect or disconnect events then keep
 * currentController up to date. GlyphBuild finds the element map for an action, picks a glyph
 * table from the controller type and hardware GUID, and writes any modifier glyphs followed by the
 * element glyph into one shared StringBuilder. Glyph, GlyphAxis and GlyphDirectSwap copy that
 * builder into strings, because each later build overwrites it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Rewired;
using UnityEngine;

namespace Global
{
	public class RewiredControllerMode : MonoBehaviour
	{
		Player input;

		Controller currentController;

		StringBuilder glyphTextBuilder;

		[Tooltip("key = the key's element identifier ID, see Rewired's CSV files")]
		[SerializeField] IntegerStringDictionary keyboardGlyphs;
		[Tooltip("key = the button's element identifier ID, see Rewired's CSV files")]
		[SerializeField] IntegerStringDictionary xboxGlyphs;
		[Tooltip("key = the button's element identifier ID, see Rewired's CSV files")]
		[SerializeField] IntegerStringDictionary dualShockGlyphs;
		[Tooltip("key = the button's element identifier ID, see Rewired's CSV files")]
		[SerializeField] IntegerStringDictionary dualSenseGlyphs;
		[Tooltip("key = the button's element identifier ID, see Rewired's CSV files")]
		[SerializeField] IntegerStringDictionary switchGlyphs;

		[Tooltip("the separator text that goes in between each modifier key glyph")]
		[SerializeField] string modifierKeySeparator = " + ";

		/// <summary>
		/// Maps each modifier to the keyboard element id used to look up its glyph in
		/// keyboardGlyphs; None is skipped before any lookup happens.
		/// </summary>
		Dictionary<ModifierKey, int> modifierKeyElementIdMapping = new Dictionary<ModifierKey, int>() {
  			{ ModifierKey.None,		0 },
  			{ ModifierKey.Shift,	117 },
  			{ ModifierKey.Alt,		121 },
  			{ ModifierKey.Control,	119 },
  			{ ModifierKey.Command,	123 },
		};

		List<Guid> xboxGuids = new List<Guid>() {
  			new Guid("19002688-7406-4f4a-8340-8d25335406c8"), // Xbox
  			new Guid("d74a350e-fe8b-4e9e-bbcd-efff16d34115"), // Xbox One S (Bluetooth)
		};

		/// <summary>
		/// GlyphBuild compares these GUID lists against a joystick's hardwareTypeGuid to choose its
		/// glyph table.
		/// </summary>
		List<Guid> dualShockGuids = new List<Guid>() {
  			new Guid("c3ad3cad-c7cf-4ca8-8c2e-e3df8d9960bb"), // DualShock (wired)
  			new Guid("71dfe6c8-9e81-428f-a58e-c7e664b7fbed"), // DualShock 3 (wired)
  			new Guid("cd9718bf-a87a-44bc-8716-60a0def28a9f"), // DualShock 4 (Bluetooth)
		};

		List<Guid> dualSenseGuids = new List<Guid>() {
  			new Guid("5286706d-19b4-4a45-b635-207ce78d8394"), // DualSense (Bluetooth)
		};

		List<Guid> switchGuids = new List<Guid>() {
  			new Guid("7bf3154b-9db8-4d52-950f-cd0eed8a5819"), // Switch Pro Controller
		};

		/// <summary>
		/// Reused result list that GetElementMapsWithAction fills in GlyphAxis.
		/// </summary>
		List<ActionElementMap> mapResults = new List<ActionElementMap>();

		private void Awake() {
			glyphTextBuilder = new StringBuilder();

			LuaHelper.Register("Glyph", this);
			LuaHelper.Register("GlyphAxis", this);
			LuaHelper.Register("GlyphDirectSwap", this);

			// Get the main Rewired Player for player 1
			input = ReInput.players.GetPlayer(0);

			// Store the last active controller in the player
			currentController = input.controllers.GetLastActiveController();
			// At startup no controller may have been used yet, so the keyboard glyphs are the
			// default.
			if (currentController == null)
			{
				currentController = input.controllers.Keyboard;
			}

			// Subscribe to input event
			input.AddInputEventDelegate(OnInput, UpdateLoopType.Update);

			// Subscribe to connect/disconnect of controllers
			ReInput.ControllerConnectedEvent += OnControllerConnected;
			ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
		}

		private void OnDestroy()
		{
			LuaHelper.Unregister("Glyph");
			LuaHelper.Unregister("GlyphAxis");
			LuaHelper.Unregister("GlyphDirectSwap");
		}

		private void SetController(Controller controller)
		{
			currentController = controller;
		}

		private void OnControllerConnected(ControllerStatusChangedEventArgs args)
		{
			SetController(args.controller);
		}

		/// <summary>
		/// Any disconnect switches back to the keyboard, even when the disconnected device was not
		/// the one in use.
		/// </summary>
		private void OnControllerDisconnected(ControllerStatusChangedEventArgs args)
		{
			SetController(input.controllers.Keyboard);
		}

		/// <summary>
		/// The controller of the first current input source becomes the active one, so the glyphs
		/// follow the device the player last pressed.
		/// </summary>
		private void OnInput(InputActionEventData data)
		{
			IList<InputActionSourceData> currSources = data.GetCurrentInputSources();
			if (currSources.Count > 0)
				SetController(currSources[0].controller);
		}

		/// <summary>
		/// Appends one modifier glyph followed by the separator. None adds nothing, and a modifier
		/// missing from keyboardGlyphs logs a warning and adds nothing. Modifiers always use
		/// keyboard glyphs, whatever the controller.
		/// </summary>
		private void GlyphModifierKey(ModifierKey key)
		{
			if (key != ModifierKey.None) {
				int elementIdInt = modifierKeyElementIdMapping[key];
				// Check key exists
				if (!keyboardGlyphs.ContainsKey(elementIdInt))
				{
					Debug.LogWarning("Button ID " + elementIdInt + " not found in glyph table");
					return;
				}
				glyphTextBuilder.Append(keyboardGlyphs[elementIdInt]);
				glyphTextBuilder.Append(modifierKeySeparator);
			}
		}

		/// <summary>
		/// Writes the prefixes in slot order; for example, Shift in slot 1 and Control in slot 2
		/// give the shift glyph, the separator, the control glyph and the separator, and the caller
		/// appends the main glyph after them.
		/// </summary>
		private void GlyphModifierKeys(ActionElementMap map)
		{
			GlyphModifierKey(map.modifierKey1);
			GlyphModifierKey(map.modifierKey2);
			GlyphModifierKey(map.modifierKey3);
		}

		/// <summary>
		/// First tries a map for the exact current controller id, then retries without the id for
		/// the same controller type. If neither search finds a map, the builder is returned empty.
		/// </summary>
		public StringBuilder GlyphBuild(string actionName)
		{
			// Clear builder
			glyphTextBuilder.Length = 0;
			ActionElementMap map = input.controllers.maps.GetFirstElementMapWithAction(currentController.type,
				currentController.id, actionName, true);
			if (map == null)
			{
				map = input.controllers.maps.GetFirstElementMapWithAction(currentController.type, actionName, true);
				if (map == null)
				{
					return glyphTextBuilder;
				}
			}
			return GlyphBuild(map);
		}

		/// <summary>
		/// Uses the keyboard table for every non-joystick type. Joysticks get the DualShock,
		/// DualSense or Switch table by GUID, and any other joystick falls back to the Xbox table.
		/// </summary>
		public StringBuilder GlyphBuild(ActionElementMap map)
		{
			glyphTextBuilder.Length = 0;
			IntegerStringDictionary glyphDict = keyboardGlyphs;
			if (currentController.type == ControllerType.Joystick)
			{
				if (dualShockGuids.Contains(currentController.hardwareTypeGuid))
				{
					glyphDict = dualShockGlyphs;
				}
				else if (dualSenseGuids.Contains(currentController.hardwareTypeGuid))
				{
					glyphDict = dualSenseGlyphs;
				}
				else if (switchGuids.Contains(currentController.hardwareTypeGuid))
				{
					glyphDict = switchGlyphs;
				}
				else
				{
					glyphDict = xboxGlyphs;
				}
			}
			// Check button exists
			if (!glyphDict.ContainsKey(map.elementIdentifierId))
			{
				Debug.LogWarning("Button ID " + map.elementIdentifierId + " not found in glyph table");
				return glyphTextBuilder;
			}
			glyphTextBuilder.Length = 0;
			GlyphModifierKeys(map);
			glyphTextBuilder.Append(glyphDict[map.elementIdentifierId]);
			return glyphTextBuilder;
		}

		/// <param name="actionName"></param>
		/// <returns>the glyph for the given action on the current controller</returns>
		public string Glyph(string actionName)
		{
			// ToString copies the shared builder, so the returned string survives later builds.
			return GlyphBuild(actionName).ToString();
		}

		/// <summary>
		/// For a joystick, returns a single glyph for the first 2D stick whose X element is bound
		/// to horizAxis. Otherwise it assembles one glyph for each of the four directions.
		/// </summary>
		public string GlyphAxis(string horizAxis, string vertAxis)
		{
			input.controllers.maps.GetElementMapsWithAction(currentController.type,
				currentController.id, horizAxis, true, mapResults);
			// Check if controller is Joystick
			Joystick joystick = currentController as Joystick;
			if (joystick != null)
			{
				// Search for axis map contains a field with the action
				foreach (var axis in joystick.Axes2D)
				{
					// Only the X element is matched against horizAxis here; vertAxis plays no part
					// in the stick case.
					ActionElementMap foundAXmap = mapResults.Find(aem => aem.elementIdentifierId == axis.xAxis.elementIdentifier.id);
					if (foundAXmap != null)
					{
						return GlyphBuild(foundAXmap).ToString();
					}
				}
			}
			// Find mappings for each direction of both axes
			ActionElementMap negAXmap = null;
			ActionElementMap posAXmap = null;
			ActionElementMap vertNegAXmap = null;
			ActionElementMap vertPosAXmap = null;

			// Find the keyboard mappings that fit this axis (two directions data)
			input.controllers.maps.GetElementMapsWithAction(currentController.type,
				currentController.id, horizAxis, true, mapResults);
			// axisContribution separates the elements that push the axis negative from those that
			// push it positive.
			negAXmap = mapResults.Find(map => map.axisContribution == Pole.Negative);
			posAXmap = mapResults.Find(map => map.axisContribution == Pole.Positive);

			// Find the keyboard mappings that fit this axis (two directions data)
			input.controllers.maps.GetElementMapsWithAction(currentController.type,
				currentController.id, vertAxis, true, mapResults);
			vertNegAXmap = mapResults.Find(map => map.axisContribution == Pole.Negative);
			vertPosAXmap = mapResults.Find(map => map.axisContribution == Pole.Positive);

			// All four directions must be bound, otherwise the result is an empty string.
			if (negAXmap == null || posAXmap == null || vertNegAXmap == null || vertPosAXmap == null)
			{
				Debug.LogWarning("At least one mapping not found for axes " + horizAxis + " & " + vertAxis);
				return "";
			}
			// Concatenates the vertical-positive, horizontal-negative, vertical-negative and
			// horizontal-positive glyphs in that order. Each ToString copies the builder before
			// the next GlyphBuild clears it.
			return GlyphBuild(vertPosAXmap).ToString() + GlyphBuild(negAXmap).ToString() + GlyphBuild(vertNegAXmap).ToString() + GlyphBuild(posAXmap).ToString();
		}

		/// <summary>
		/// A joystick shows the single DirectSwapHoriz glyph, while other controllers show the
		/// DirectSwapOne, Two and Three glyphs joined together.
		/// </summary>
		public string GlyphDirectSwap()
		{
			if (currentController as Joystick != null)
			{
				return GlyphBuild("DirectSwapHoriz").ToString();
			}
			return GlyphBuild("DirectSwapOne").ToString() + GlyphBuild("DirectSwapTwo").ToString() + GlyphBuild("DirectSwapThree").ToString();
		}
	}
}
