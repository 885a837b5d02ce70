/*
 * Makes this object the UI selection, on enable and/or every frame according to two flags. With
 * onUpdate set, it takes focus back each frame, so no other object keeps the selection for longer
 * than a frame while this one is active.
 */
using UnityEngine;

namespace Global.UI{
    public class StealFocus : MonoBehaviour{
        [SerializeField] private bool onEnable;
        [SerializeField] private bool onUpdate;
        private void Focus(){
            UIHelper.SelectObject(gameObject);
        }

        private void OnEnable() {
            if(onEnable){
                Focus();
            }
        }
        
        void Update(){
            if(onUpdate){
                Focus();
            }
        }
    }
}
