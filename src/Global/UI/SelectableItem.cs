/*
 * Drives the look of a selectable UI element on selection: it toggles a selector object, moves a
 * cursor object onto it, sets an animator bool and raises UnityEvents. onSelect fires on any
 * selection; onPlayerSelect fires only while FirePlayerSelect is true. UIHelper.SelectObject
 * clears that flag around code-driven selection. FireDeselect lets a caller keep the selected look
 * when focus leaves. Disabling the object runs the deselect path.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Global.UI{
    public class SelectableItem : MonoBehaviour, ISelectHandler, IDeselectHandler{
        [SerializeField] [Tooltip("Name of the animator boolean to turn on & off")] private string animatorBoolName = "Selected";
        
        [SerializeField] [Tooltip("(optional) Object that turns on & off when this object is selected / deselected")]
        private GameObject selector;
        [SerializeField] [Tooltip("(optional) Object that MOVES to this object's exact position (OR to the cursor anchor's position if supplied), BOTH X AND Y, upon selection")]
        private GameObject cursor;
        [SerializeField] [Tooltip("(optional) Moves the cursor object to this transform instead of the current object's transform" )] private Transform cursorAnchor;
        [SerializeField] [Tooltip("The animator to fire off for selecting (usually the one on this very object)")]
        private Animator animator;
        [SerializeField] [Tooltip("Alternate animator controller with preselected state")]
        private RuntimeAnimatorController preselectedController;
        [SerializeField] [Tooltip("(optional) Fires this event on selection no matter what, even if the code automatically selected it")]
        private UnityEvent onSelect;
        [SerializeField] [Tooltip("(optional) Fires this event on selection only if the PLAYER selected this, will NOT FIRE if the code automatically selected this object")]
        private UnityEvent onPlayerSelect;

        /// <summary>
        /// Both are public and default to true in Awake; other code may switch them off.
        /// </summary>
        public bool FirePlayerSelect { get; set; }
        public bool FireDeselect { get; set; }

        private void Awake() {
            FirePlayerSelect = true;
            FireDeselect = true;
        }

        //hide the cursor
        public void HideCursor(){
            if(cursor != null){
                cursor.SetActive(false);
            }
        }
        //lock the cursor here (for things like "select this character" next to a character in HQ)
        public void SetCursorHere(){
            // Moving the cursor object here takes it away from wherever it was last placed.
            if(cursor != null){
                cursor.SetActive(true);
                Transform anchor = cursorAnchor;
                if(anchor == null){
                    anchor = transform;
                }
                cursor.transform.position = anchor.position;
            }
        }

        /// <summary>
        /// Swaps in the alternate controller, and nothing here switches it back.
        /// UIHelper.SelectObject calls this before each code-driven selection.
        /// </summary>
        public void Preselect(){
            if(preselectedController != null){
                animator.runtimeAnimatorController = preselectedController;
            }
        }

        /// <summary>
        /// onSelect always fires, while onPlayerSelect also needs FirePlayerSelect, which is false
        /// during UIHelper.SelectObject.
        /// </summary>
        private void Select(){
            if(selector != null){
                selector.SetActive(true);
            }
            SetCursorHere();
            if(animator != null){
                animator.SetBool(animatorBoolName, true);
            }
            if(onSelect != null){
                onSelect.Invoke();
            }
            if(FirePlayerSelect && onPlayerSelect != null){
                onPlayerSelect.Invoke();
            }
        }

        /// <summary>
        /// Fires onPlayerSelect regardless of FirePlayerSelect and without any of the other
        /// selection effects.
        /// </summary>
        public void PlayerSelect(){
            if(onPlayerSelect != null){
                onPlayerSelect.Invoke();
            }
        }

        public void OnSelect(BaseEventData eventData){
            Select();
        }

        /// <summary>
        /// When FireDeselect is false, nothing changes. The cursor is never hidden here; it stays
        /// until another item moves it or HideCursor runs.
        /// </summary>
        public void OnDeselect(BaseEventData eventData){
            if(FireDeselect){
                if(selector != null){
                    selector.SetActive(false);
                }
                if(animator != null){
                    animator.SetBool(animatorBoolName, false);
                }
            }
        }
        
        /// <summary>
        /// Resets the selector and animator so that, while FireDeselect is true, a disabled item
        /// does not come back looking selected.
        /// </summary>
        void OnDisable() {
            OnDeselect(null);
        }
    }
}
