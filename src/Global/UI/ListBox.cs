using UnityEngine;

namespace Global.UI {

    /// <summary>
    /// One box of the list that ListPositionCtrl slides. The boxes form a ring (lastListBox and
    /// nextListBox), box 0 at the upper end: each box shows the content after its last box's. A
    /// box that slides past a bound wraps to the other end of the ring and takes the content next
    /// to its new neighbour. A linear list turns off each box whose content is out of range and
    /// counts it as disabled on its side; a circular list repeats the content.
    /// </summary>
    public class ListBox : MonoBehaviour {
        public int listBoxID { get; set; }
        public ListBox lastListBox { get; set; }
        public ListBox nextListBox { get; set; }

        private ListPositionCtrl _positionCtrl;
        // Unwrapped: below 0 above the first content, past the end below the last.
        private int _contentID;

        private ListPositionCtrl positionCtrl {
            get {
                // Found on first use, since the box may be inactive and never have woken.
                if (_positionCtrl == null) {
                    _positionCtrl = GetComponentInParent<ListPositionCtrl>(true);
                }
                return _positionCtrl;
            }
        }

        /// <summary>
        /// Puts the box at its place in the list with the selected content in the middle box. With an
        /// even number of boxes, alignMiddle puts box Length/2 in the centre; otherwise the two middle
        /// boxes sit half a step either side of it.
        /// </summary>
        public void Init(int selectedContentID) {
            int count = positionCtrl.listBoxes.Length;
            float steps = count / 2 - listBoxID;
            if ((count & 1) == 0 && !positionCtrl.alignMiddle) {
                steps -= 0.5f;
            }
            SetAxisPosition(steps * GetAxis(positionCtrl.unitPos_L));
            _contentID = selectedContentID + listBoxID - count / 2;
            Refresh();
        }

        /// <summary>
        /// Shows the box's content through the list bank, or turns the box off and counts it when its
        /// content is out of range.
        /// </summary>
        public void Refresh() {
            int length = positionCtrl.listBank.GetListLength();
            bool inRange = positionCtrl.listType == ListPositionCtrl.ListType.Circular ?
                length > 0 : (_contentID >= 0 && _contentID < length);
            gameObject.SetActive(inRange);
            if (inRange) {
                positionCtrl.listBank.LoadContent(gameObject, GetContentID());
            } else if (_contentID < 0) {
                positionCtrl.numOfUpperDisabledBoxes++;
            } else {
                positionCtrl.numOfLowerDisabledBoxes++;
            }
        }

        /// <summary>
        /// Moves the box along the list's direction; the other part of delta is ignored.
        /// </summary>
        public void UpdatePosition(Vector3 delta) {
            float position = GetAxis(transform.localPosition) + GetAxis(delta);
            // The ring spans one step per box. A box wraps half a step inside the list's bounds,
            // so that the boxes at rest fill the places either side of the centre.
            float span = GetAxis(positionCtrl.unitPos_L) * positionCtrl.listBoxes.Length;
            float halfStep = GetAxis(positionCtrl.unitPos_L) / 2;
            if (position > GetAxis(positionCtrl.upperBoundPos_L) - halfStep) {
                position -= span;
                SetContentID(lastListBox._contentID + 1);
            } else if (position <= GetAxis(positionCtrl.lowerBoundPos_L) + halfStep) {
                position += span;
                SetContentID(nextListBox._contentID - 1);
            }
            SetAxisPosition(position);
        }

        /// <summary>
        /// The content index in the list bank (in a circular list, wrapped into its range).
        /// </summary>
        public int GetContentID() {
            if (positionCtrl.listType == ListPositionCtrl.ListType.Circular) {
                int length = positionCtrl.listBank.GetListLength();
                return (_contentID % length + length) % length;
            }
            return _contentID;
        }

        private void SetContentID(int contentID) {
            // A box that was off stops counting before Refresh counts it again.
            if (!gameObject.activeSelf) {
                if (_contentID < 0) {
                    positionCtrl.numOfUpperDisabledBoxes--;
                } else {
                    positionCtrl.numOfLowerDisabledBoxes--;
                }
            }
            _contentID = contentID;
            Refresh();
        }

        private float GetAxis(Vector3 v) {
            return positionCtrl.direction == ListPositionCtrl.Direction.Vertical ? v.y : v.x;
        }

        private void SetAxisPosition(float position) {
            Vector3 local = transform.localPosition;
            if (positionCtrl.direction == ListPositionCtrl.Direction.Vertical) {
                local.y = position;
            } else {
                local.x = position;
            }
            transform.localPosition = local;
        }
    }
}
