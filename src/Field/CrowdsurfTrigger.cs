/*
 * Toggles crowdsurfing each time the player's indoor collider enters this trigger. It flips the
 * Pokalyps.Crowdsurfing dialogue variable and sets layer 1 of the player animator to weight 1 when
 * turning crowdsurfing on and to 0 when turning it off.
 */
using UnityEngine;
using UnityEngine.Events;
using PixelCrushers.DialogueSystem;

namespace Field {
    public class CrowdsurfTrigger : MonoBehaviour {
        private void OnTriggerEnter2D(Collider2D collision) {
            if (!collision.CompareTag("PlayerIndoorCollision")) {
                return;
            }
            var crowdsurf = DialogueLua.GetVariable("Pokalyps.Crowdsurfing").AsBool;
            if (crowdsurf) {
                CommonObjects.GetFieldPlayer().entity.animator.SetLayerWeight(1, 0.0f);
                DialogueLua.SetVariable("Pokalyps.Crowdsurfing", false);
            }
            else {
                CommonObjects.GetFieldPlayer().entity.animator.SetLayerWeight(1, 1.0f);
                DialogueLua.SetVariable("Pokalyps.Crowdsurfing", true);
            }
        }
    }
}
