/*
 * Keeps the selected child of a ScrollRect's content in view. After other updates each frame, it
 * checks the event system's selection. When a new direct child of the content is selected, it
 * measures how far below the content's pivot the child sits and shifts the content if the child
 * lies below the bottom or above the top of the viewport.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Global.UI{
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollRectPosition : MonoBehaviour{

        private RectTransform scrollRectTransform;
        private RectTransform contentPanel;
        private RectTransform selectedRectTransform;
        /// <summary>
        /// The content is moved only once per selection change, so the player can scroll away while
        /// the same item stays selected.
        /// </summary>
        private GameObject lastSelected;

        private ScrollRect sr;

        void Start(){
            scrollRectTransform = GetComponent<RectTransform>();
            sr = GetComponent<ScrollRect>();
            contentPanel = sr.content;
        }

        // Update is called once per frame
        void LateUpdate () {

            GameObject selected = EventSystem.current.currentSelectedGameObject;
            if(selected == null){return;}
            // Only direct children of the content are tracked; nested selectables and selections
            // elsewhere are ignored.
            if(selected.transform.parent != contentPanel.transform){return;}
            if (selected == lastSelected) { return; }

            // Both bounds are content offsets: the scrolled offset marks the top of the view, and
            // the offset plus the viewport height marks the bottom.
            float scrollViewMaxY = contentPanel.anchoredPosition.y;
            float scrollViewMinY = contentPanel.anchoredPosition.y + scrollRectTransform.rect.height;

            selectedRectTransform = Logging.GetComponent<RectTransform>(selected);
            float selectedY = UIHelper.GetScrollY(sr, selectedRectTransform);

            // An item below the view is scrolled so it sits at the bottom edge. For example, a
            // 400-high viewport with a 50-high item at depth 500 gives an offset of (500 - 400) +
            // 25 = 125. An item above the view is scrolled to its depth minus half its height.
            if (selectedY > scrollViewMinY) {
                float newY = (selectedY - scrollRectTransform.rect.height) + (selectedRectTransform.rect.height/2);
                contentPanel.anchoredPosition = new Vector2(contentPanel.anchoredPosition.x, newY);
            } else if (selectedY < scrollViewMaxY) {
                float newY = selectedY - (selectedRectTransform.rect.height/2);
                contentPanel.anchoredPosition = new Vector2(contentPanel.anchoredPosition.x, newY);
            }

            lastSelected = selected;
        }
    }
}
