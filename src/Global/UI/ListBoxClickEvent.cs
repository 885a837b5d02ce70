/*
 * Inspector-serializable event carrying one int, the type of ListPositionCtrl.onBoxClick.
 */
using UnityEngine.Events;

namespace Global.UI {
    [System.Serializable]
    public class ListBoxClickEvent : UnityEvent<int> {
    }
}
