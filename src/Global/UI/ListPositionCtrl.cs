/*
 * Drives a scrolling list of ListBox objects laid out along a vertical or horizontal axis in
 * canvas local space. Init takes the unit step and the bounds from the parent canvas size, links
 * the boxes into a ring and resets the disabled-box counters. SetUnitMove queues a slide that
 * Update spreads over boxSlidingFrames frames, moving every box by a share of the remaining
 * distance each frame. In Linear mode the slide is redirected to the nearest centered box once
 * enough boxes at one end are disabled. A stack of content IDs lets the selection be saved and
 * restored across nested menus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Combat.UI;

namespace Global.UI {

    public class ListPositionCtrl : MonoBehaviour {
        public enum ListType {
            Circular,
            Linear
        }
        public enum Direction {
            Vertical,
            Horizontal
        }
        #region PARAMETERS
        public float boxGapFactor = 2; // from center of canvas to center of list box in game units / (canvas height units / 2)
        public int boxSlidingFrames = 35; // number of frames of sliding animation
        [Range(0, 1)]
        public float boxSlidingSpeedFactor = 0.2f; // smaller = faster
        [Range(-1, 1)]
        public float listCurvature = 0.3f; // coefficient of side boxes distances. negative for outwards curvature
        [Range(-1, 1)]
        public float positionAdjust = -0.7f; // extending outwards factor. applied to both sides
        public float centerBoxScaleRatio = 0.32f; // effect of shrinking size at the closer to the center
        #endregion

        #region COMPONENTS
        public ListType listType;
        public bool alignMiddle;
        public Direction direction;
        public BaseListBank listBank;
        public int centeredContentID;
        public ListBox[] listBoxes;
        public ListBoxClickEvent onBoxClick;

        private Canvas _parentCanvas; // ref
        #endregion

        #region NATURAL
        public Vector2 canvasMaxPos_L { get; private set; } // max X and Y position in local space, positive
        public Vector2 unitPos_L { get; private set; }
        public Vector2 lowerBoundPos_L { get; private set; }
        public Vector2 upperBoundPos_L { get; private set; }
        public int numOfUpperDisabledBoxes {
            get;
            set;
        }
        public int numOfLowerDisabledBoxes {
            get;
            set;
        }
        public int selectedContentID { get; set; }

        private int _slidingFramesLeft;
        private Vector3 _slidingDistance;
        private Vector3 _slidingDistanceLeft;
        private bool _needToAlignToCenter;
        private int _maxNumOfDisabledBoxes;
        #endregion

        #region LOGIC STACK
        /// <summary>
        /// SaveCursorMemory pushes the current ID and resets the selection to 0 for the next level;
        /// RestoreCursorMemory pops it back, and on an empty stack it leaves the selection
        /// unchanged.
        /// </summary>
        private Stack<int> cursorMemory;

        /// <summary>
        /// The stack is created here, so the cursor memory methods need Awake to have run first.
        /// </summary>
        void Awake()
        {
            selectedContentID = 0;
            cursorMemory = new Stack<int>();
        }

        public void ClearCursorMemory()
        {
            cursorMemory.Clear();
        }
        public void SaveCursorMemory()
        {
            cursorMemory.Push(selectedContentID);
            selectedContentID = 0;
        }
        public void RestoreCursorMemory()
        {
            if (cursorMemory.Count > 0)
            {
                selectedContentID = cursorMemory.Pop();
            }
        }
        #endregion

        public void DeselectAll () {
            foreach (var b in listBoxes) {
                var targetItem = b.GetComponent<TurnMenuItem> ();
                if (targetItem != null) {
                    targetItem.OnDeselect (null);
                }
            }
        }

        /// <summary>
        /// Clears the TurnMenuItem selection on every box before recomputing the layout.
        /// _maxNumOfDisabledBoxes is half the box count rounded down, for example 2 for 5 boxes.
        /// </summary>
        public void Init() {
            DeselectAll ();
            InitializePositionVars();
            InitializeBoxDependency();
            _maxNumOfDisabledBoxes = listBoxes.Length / 2;
            numOfUpperDisabledBoxes = 0;
            numOfLowerDisabledBoxes = 0;
        }
        /// <summary>
        /// Hands the current selectedContentID to every box; SelectIDAfterDelayCoroutine calls this
        /// right after Init.
        /// </summary>
        public void InitListBoxes()
        {
            foreach (ListBox box in listBoxes)
            {
                box.Init(selectedContentID);
            }
        }
        /// <summary>
        /// Init resets both disabled-box counters to zero before each box refreshes.
        /// </summary>
        public void Refresh() {
            Init ();
            foreach (ListBox box in listBoxes) {
                box.Refresh();
            }
        }

        private void InitializePositionVars() {
            _parentCanvas = GetComponentInParent<Canvas>();
            RectTransform _parentCanvasRectTransform = _parentCanvas.GetComponent<RectTransform>();
            
            canvasMaxPos_L = new Vector2(_parentCanvasRectTransform.rect.width / 2, _parentCanvasRectTransform.rect.height / 2);
            // Example: a 1920x1080 canvas gives canvasMaxPos_L (960, 540); with boxGapFactor 2 the
            // step between box centers is (480, 270).
            unitPos_L = canvasMaxPos_L / boxGapFactor;
            // The bounds sit one step beyond the outermost box. With 5 boxes, -5 / 2 truncates to
            // -2, giving -3 and +3 units, or -810 and 810 on y with a 270 step.
            lowerBoundPos_L = unitPos_L * (-listBoxes.Length / 2 - 1);
            upperBoundPos_L = unitPos_L * (listBoxes.Length / 2 + 1);
            // An even count has no box on the center, so both bounds move half a step inwards: 4
            // boxes give ±2.5 units instead of ±3.
            if ((listBoxes.Length & 1) == 0) {
                lowerBoundPos_L += unitPos_L / 2;
                upperBoundPos_L -= unitPos_L / 2;
            }
        }
        private void InitializeBoxDependency() {
            // IDs follow array order. The second loop links each box to its neighbours with
            // wraparound, so the first box's lastListBox is the last box and the last box's
            // nextListBox is the first, forming a ring even in Linear mode.
            for (int i = 0; i < listBoxes.Length; i++) {
                listBoxes[i].listBoxID = i;
            }
            for (int i = 0; i < listBoxes.Length; i++) {
                listBoxes[i].lastListBox = listBoxes[(i - 1 >= 0) ? i - 1 : listBoxes.Length - 1];
                listBoxes[i].nextListBox = listBoxes[i + 1 < listBoxes.Length ? i + 1 : 0];
            }
        }

        private Vector3 ScreenToCanvasSpace(Vector3 position) {    // NOT USED
            return position / _parentCanvas.scaleFactor;
        }

        /// <summary>
        /// Each frame of a slide moves every box by boxSlidingSpeedFactor of the remaining
        /// distance, so the motion eases out. With 270 left and factor 0.2 the steps are 54, then
        /// 43.2, and so on. On the final frame the whole remainder is applied, so the total equals
        /// the queued distance.
        /// </summary>
        void Update() {
            if (_slidingFramesLeft > 0) {
                if (listType == ListType.Linear) {
                    StopListWhenReachEnd();
                }
                // Pre-decrement: the frame that brings the count to zero is the last frame of the
                // slide.
                if (--_slidingFramesLeft == 0) {
                    if (_needToAlignToCenter) {
                        _needToAlignToCenter = false;
                        SetSlidingToCenter();
                    } else {
                        _slidingDistance = _slidingDistanceLeft;
                    }
                } else {
                    _slidingDistance = Vector3.Lerp(Vector3.zero, _slidingDistanceLeft, boxSlidingSpeedFactor);
                }
                
                foreach (ListBox box in listBoxes) {
                    box.UpdatePosition(_slidingDistance);
                }
                // Subtracting the applied step keeps _slidingDistanceLeft equal to the distance
                // still to travel.
                _slidingDistanceLeft -= _slidingDistance;
            }
        }

        private void SetSlidingToCenter() {
            _slidingDistanceLeft = FindDeltaPositionToCenter();
            _slidingFramesLeft = boxSlidingFrames;
        }
        /// <summary>
        /// Considers only active boxes and returns the negated local position of the one nearest
        /// the center on the list axis. Example: active boxes at y = -30 and y = 240 give (0, 30).
        /// </summary>
        private Vector3 FindDeltaPositionToCenter() {
            float minDist = float.PositiveInfinity, boxDist;
            switch(direction) {
                case Direction.Vertical:
                    foreach (ListBox box in listBoxes) {
                        if (box.isActiveAndEnabled) {
                            boxDist = -box.transform.localPosition.y;
                            
                            if (Mathf.Abs(boxDist) < Mathf.Abs(minDist)) {
                                minDist = boxDist;
                            }
                        }
                    }
                    return new Vector3(0, minDist);
                case Direction.Horizontal:
                    foreach (ListBox box in listBoxes) {
                        if (box.isActiveAndEnabled) {
                            boxDist = -box.transform.localPosition.x;
                            if (Mathf.Abs(boxDist) < Mathf.Abs(minDist)) {
                                minDist = boxDist;
                            }
                        }
                    }
                    return new Vector3(minDist, 0);
            }
            return Vector3.zero;
        }
        /// <summary>
        /// Positive units move along the positive axis. If a slide is under way, the unfinished
        /// remainder is added and the frame countdown restarts, so quick inputs add up. Example:
        /// with a 270 step and 100 still left, SetUnitMove(1) queues 370 over boxSlidingFrames
        /// frames. The cast to Vector2 drops z.
        /// </summary>
        public void SetUnitMove(int unit) {
            Vector2 deltaPos = unitPos_L * unit;
            if (_slidingFramesLeft != 0) {
                deltaPos += (Vector2) _slidingDistanceLeft;
            }
            _slidingDistanceLeft = deltaPos;
            _slidingFramesLeft = boxSlidingFrames;
        }
        public void MoveOneUnitUp() => SetUnitMove(1);
        public void MoveOneUnitDown() => SetUnitMove(-1);
        /// <summary>
        /// A slide is redirected when the upper disabled count has reached the maximum and the
        /// remaining distance is negative, or the lower count has and the distance is positive. The
        /// remaining distance on the list axis is then replaced by the offset that centers the
        /// nearest active box. The vertical case also restarts the countdown on the last frame so
        /// the settling gets full frames.
        /// </summary>
        private void StopListWhenReachEnd() {    // stops when there are disabled boxes
            switch(direction) {
                case Direction.Vertical:
                    if ((numOfUpperDisabledBoxes >= _maxNumOfDisabledBoxes && _slidingDistanceLeft.y < 0) ||
                    (numOfLowerDisabledBoxes >= _maxNumOfDisabledBoxes && _slidingDistanceLeft.y > 0)) {
                        Vector3 delta = FindDeltaPositionToCenter();
                        _slidingDistanceLeft.y = delta.y;
                        if (_slidingFramesLeft == 1) {
                            _slidingFramesLeft = boxSlidingFrames;
                        }
                    }
                    break;
                case Direction.Horizontal:
                    if ((numOfUpperDisabledBoxes >= _maxNumOfDisabledBoxes && _slidingDistanceLeft.x < 0) ||
                    (numOfLowerDisabledBoxes >= _maxNumOfDisabledBoxes && _slidingDistanceLeft.x > 0)) {
                        Vector3 delta = FindDeltaPositionToCenter();
                        _slidingDistanceLeft.x = delta.x;
                    }
                    break;
            }
        }
        /// <summary>
        /// Unlike FindDeltaPositionToCenter, this includes inactive boxes and returns the box
        /// itself. It needs at least one box: with none it returns null and GetCenteredContentID
        /// cannot read an ID.
        /// </summary>
        public ListBox GetCenteredBox() {
            float minDist = float.PositiveInfinity, boxDist;
            ListBox res = null;
            switch(direction) {
                case Direction.Vertical:
                    foreach (ListBox box in listBoxes) {
                        boxDist = Mathf.Abs (box.transform.localPosition.y);
                        if (boxDist < minDist) {
                            minDist = boxDist;
                            res = box; 
                        }
                    }
                    break;
                case Direction.Horizontal:
                    foreach (ListBox box in listBoxes) {
                        boxDist = Mathf.Abs(box.transform.localPosition.x);
                        if (boxDist < minDist) {
                            minDist = boxDist;
                            res = box; 
                        }
                    }
                    break;
            }
            return res;
        }
        public int GetCenteredContentID() {
            return GetCenteredBox().GetContentID();
        }

        private Vector3 DivideComponent(Vector3 a, Vector3 b) {
            return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
        }

        /// <summary>
        /// Selects content index 0; WrapToBottom selects the last index, the list length minus one.
        /// </summary>
        public void WrapToTop()
        {
            StartCoroutine(SelectIDAfterDelayCoroutine(0));
        }

        public void WrapToBottom()
        {
            StartCoroutine(SelectIDAfterDelayCoroutine(listBank.GetListLength() - 1));
        }

        /// <summary>
        /// Waits until the end of the frame, then sets the selection, rebuilds the layout and the
        /// boxes, and reports the item to the bank. listBank has to be a TurnMenuBank, since the
        /// `as` cast yields null for any other bank type.
        /// </summary>
        public IEnumerator SelectIDAfterDelayCoroutine(int contentID)
        {
            yield return new WaitForEndOfFrame();
            selectedContentID = contentID;
            Init();
            InitListBoxes();
            var bank = listBank as TurnMenuBank;
            bank.SelectItem (selectedContentID);
            bank.PlayerSelectItem (selectedContentID); 
        }
    }
}
