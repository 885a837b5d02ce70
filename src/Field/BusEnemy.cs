/*
 * Decides in Start how a bus enemy appears. When Bus.EgoHubbsFree is true, the enemy stays active
 * and its sprite animator switches to the "Alt" layer at the end of the frame; otherwise the enemy
 * hides itself if its FieldEnemy flag is true.
 */
using System.Collections;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace Field {
    public class BusEnemy : MonoBehaviour {
        private void Start() {
            if (DialogueLua.GetVariable("Bus.EgoHubbsFree").AsBool) {
                var fieldEnemy = GetComponent<FieldEntity>();
                StartCoroutine(LayerAfterWait(fieldEnemy.sprite.GetComponent<Animator>()));
            } else {
                // The key uses the GameObject name, so it has to match the names listed in
                // BusCounts.
                var killed = DialogueLua.GetVariable($"FieldEnemy.{gameObject.name}");
                if(killed.AsBool) {
                    gameObject.SetActive(false);
                }
            }
        }

        IEnumerator LayerAfterWait(Animator anim) {
            yield return new WaitForEndOfFrame();
            anim.SetLayerWeight(anim.GetLayerIndex("Alt"), 1.0f);
        }
    }
}
