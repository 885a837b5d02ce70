/*
 * Flashes an autosave or manual-save notice. Each call activates the chosen object, waits
 * timeToShow seconds of real time, then deactivates it. Each call starts its own coroutine, so the
 * earliest timer to finish hides the object even if a later call is still waiting.
 */
using System.Collections;
using UnityEngine;

namespace Global.UI{
    public class SaveMessage : MonoBehaviour{
        [SerializeField] private GameObject autosaveMessageObject;
        [SerializeField] private GameObject manualSaveMessageObject;
        [SerializeField] private float timeToShow;
        public void ShowManualSaveMessage(){
            StartCoroutine(Show(manualSaveMessageObject));
        }
        public void ShowSaveMessage(){
            StartCoroutine(Show(autosaveMessageObject));
        }
        private IEnumerator Show(GameObject messageObject){
            messageObject.SetActive(true);
            yield return new WaitForSecondsRealtime(timeToShow);
            messageObject.SetActive(false);
        }
    }
}
