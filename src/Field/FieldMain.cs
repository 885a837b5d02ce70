/*
 * Holds scene references to the player, UI panels and camera, and applies field-wide actions to
 * objects found by tag. Conversation start freezes objects tagged EnemyEncounter that carry a
 * FieldEnemy and blocks player control; conversation end reverses both and re-enables camera
 * follow. Dialogue System Lua variables supply the class-change flag and the name of the current
 * fast-travel object.
 */
using Field.UI;
using PixelCrushers.DialogueSystem;
using System.Collections.Generic;
using UnityEngine;

namespace Field
{
    public class FieldMain : MonoBehaviour
    {
        public FieldPlayer player;

        public FieldCombatBridge bridge;

        public MapLoader mapLoader;
        public MainMenuUI mainMenuUI;
        public ShopsMenuUI shopUI;
        public FieldAbilitiesUI fieldAbilitiesUI;
        public BoosterUI boosterUI;
        public CelestialAlignment celestial;
        public TreasureUI treasureUI;
        public HotTipsUI hotTipsUI;
        public FastTravelUI fastTravelUI;
        public FastTravel fastTravel;
        public Transform fieldRoot;

        public SkipButton skipButton;
        public SmoothCameraFollow2D cameraFollow;

        [SerializeField] private StringFloatDictionary namedSpeeds;

        public void ConversationStart(Transform conversant)
        {
            FreezeEnemies();
            player.abilities.ClearAllAbilities();
            // Abilities are cleared before control is blocked so none stays active through the
            // conversation.
            player.FlagMovement(false);
        }

        public void ConversationEnd(Transform conversant)
        {
            player.FlagMovement(true);
            UnfreezeEnemies();
            cameraFollow.Enable(true);
        }

        public List<FieldEnemy> ActivateEnemies(bool enable)
        {
            List<FieldEnemy> enemies = new List<FieldEnemy>();

            // Objects are found by tag on each call, so newly spawned enemies are included; the
            // returned list holds only objects that had a FieldEnemy.
            var enemyObjects = GameObject.FindGameObjectsWithTag("EnemyEncounter");

            foreach(var obj in enemyObjects)
            {
                var enemy = Logging.GetComponent<FieldEnemy>(obj);

                if(enemy != null)
                {
                    enemies.Add(enemy);

                    enemy.Activate(enable);
                }
            }

            return enemies;
        }

        public void FreezeEnemies()
        {
            ActivateEnemies(false);
        }

        public void UnfreezeEnemies()
        {
            ActivateEnemies(true);
        }

        public List<FieldNPC> ActivateFieldNPCs(bool enable)
        {
            // Same pattern as ActivateEnemies, for objects tagged NPC that carry a FieldNPC.
            List<FieldNPC> enemies = new List<FieldNPC>();

            var enemyObjects = GameObject.FindGameObjectsWithTag("NPC");

            foreach (var obj in enemyObjects)
            {
                var enemy = Logging.GetComponent<FieldNPC>(obj);

                if (enemy != null)
                {
                    enemies.Add(enemy);

                    enemy.Activate(enable);
                }
            }

            return enemies;
        }

        //returns true if any of the on-field enemies detect the player
        public bool AnyEnemyDetectingPlayer()
        {
            // Returns at the first enemy reporting detection; each tagged object is expected to
            // carry a FieldEnemy.
            var enemyObjects = GameObject.FindGameObjectsWithTag("EnemyEncounter");

            foreach(var obj in enemyObjects)
            {
                if(obj.GetComponent<FieldEnemy>().IsDetectingPlayer())
                {
                    return true;
                }
            }

            return false;
        }

        public bool CanChangeClassSlot()
        {
            return DialogueLua.GetVariable("Common.CanClassChange").AsBool;
        }

        public float GetNamedSpeed(string name)
        {
            if(!namedSpeeds.ContainsKey(name))
            {
                // A missing name logs an error and yields NaN instead of throwing, so callers
                // receive NaN as the speed.
                Debug.LogError("Named speed " + name + " not found in global named speeds dictionary.");
                return float.NaN;
            }
            return namedSpeeds[name];
        }

        public void ShowFastTravel()
        {
            // The Lua variable holds a scene object name; that object's FastTravelDestination is
            // what the UI shows.
            var fastTravelGO = GameObject.Find(DialogueLua.GetVariable("Common.CurrentFastTravel").AsString);
            FastTravelDestination fastTravelDest = Logging.GetComponent<FastTravelDestination>(fastTravelGO);
            fastTravelUI.Show(fastTravelDest);
        }
    }
}
