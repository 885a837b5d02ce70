/*
 * Two inspector flags for opting out of layer and sorting-layer changes.
 */
using UnityEngine;

namespace Field
{
    public class IgnoreLayerChange : MonoBehaviour
    {
        [SerializeField] public bool ignoreLayerChange;
        [SerializeField] public bool ignoreSortingLayerChange;
    }
}
