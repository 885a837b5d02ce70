/*
 * Fills the gear screen's character window for the character chosen in charSelector. LoadClass
 * sets the class logo, tints every listed Graphic and Shadow with the class's ClassColor, and
 * refreshes the stats window. SwapLoad only replaces the full portrait.
 */
using Core;
using PixelCrushers.DialogueSystem;
using System.Collections.Generic;
using Global;
using UnityEngine;
using UnityEngine.UI;

namespace Field.UI
{
    public class CharacterWindow : MonoBehaviour
    {
        public Image classLogo;
        public Image fullPortrait;

        public List<Graphic> classColors;
        public List<Shadow> classShadowColors;

        public void LoadClass(Item classObj)
        {
            var mainUI = CommonObjects.GetMainMenuUI();
            PartyCharacter pc = mainUI.gear.charSelector.GetSelectedCharacter();

            classLogo.sprite = CommonObjects.GetGlobalSprite(classObj, "ClassLogo");

            //refresh mask colors
            var color = classObj.LookupValue("ClassColor");
            foreach (var colorItems in classColors)
            {
                colorItems.color = color.ToColor();
            }

            foreach (var colorItems in classShadowColors)
            {
                colorItems.effectColor = color.ToColor();
            }

            //Load Stats
            mainUI.gear.statsWindow.RefreshStats(pc.CombatantRef.Current);
        }

        public void SwapLoad()
        {
            PartyCharacter pc = CommonObjects.GetMainMenuUI().gear.charSelector.GetSelectedCharacter();

            fullPortrait.sprite = pc.GetCurrentFullPortrait();
        }
    }
}
