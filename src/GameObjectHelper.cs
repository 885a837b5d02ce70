/*
 * Extension and static helpers that act on whole GameObject hierarchies: setting physics layers,
 * renderer sorting layers and sprite-mask ranges, destroying or releasing children, finding
 * children by name, and queuing a Dialogue System move command. Layer and sorting-layer changes
 * pass through single-object setters that honour an IgnoreLayerChange component on each object.
 */
using Field;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public static class GameObjectHelper
{
    // Sets the gameobject and its children's layer given a layer name
    public static void SetLayerChildren(this GameObject go, string layerName)
    {
        // Null or empty names leave the hierarchy untouched; otherwise the name is converted once
        // for the whole tree.
        if(!string.IsNullOrEmpty(layerName))
        {
            int layerInt = LayerMask.NameToLayer(layerName);
            SetLayerChildren(go, layerInt);
        }
    }
    // Sets the gameobject's layer given a layer name
    public static void SetLayer(this GameObject go, string layerName)
    {
        if(!string.IsNullOrEmpty(layerName))
            SetLayer(go, LayerMask.NameToLayer(layerName));
    }
    // Sets the gameobjects layer if it doesn't have an IgnoreLayerChange component
    public static void SetLayer(GameObject go, int layer)
    {
        var ilc = go.GetComponent<IgnoreLayerChange>();
        // The opt-out is checked on each object alone, so an ignoring parent does not protect its
        // children.
        if (ilc == null || !ilc.ignoreLayerChange)
            go.layer = layer;
    }

    // Sets the gameobject's and all the children's layer to the same layer on all the children
    public static void SetLayerChildren(this GameObject go, int layer)
    {
        // Passing true includes inactive descendants, and the result also contains go itself.
        var children = go.GetComponentsInChildren<Transform>( true );
        foreach(var child in children)
        {
            SetLayer(child.gameObject, layer);
        }
    }

    public static void SetSortingLayer(Renderer sr, string layerName)
    {
        var ilc = sr.GetComponent<IgnoreLayerChange>();
        if (!string.IsNullOrEmpty(layerName) && (ilc == null || !ilc.ignoreSortingLayerChange))
        {
            sr.sortingLayerName = layerName;
            // A SortingGroup on the same object overrides its renderers' sorting, so it is moved
            // to the same layer.
            var grp = sr.GetComponent<SortingGroup>();
            if (grp != null)
                grp.sortingLayerName = layerName;
        }
    }

    public static void SetSortingLayerChildren(this GameObject go, string layerName)
    {
        var children = go.GetComponentsInChildren<Renderer>(true);
        foreach(var child in children)
        {
            SetSortingLayer(child, layerName);
        }
    }

    public static void SetSortingLayerConditionally(Renderer sr, string layerFrom, string layerDest)
    {
        // Only renderers currently on layerFrom move; a change from Default to UI leaves renderers
        // on other layers as they are.
        if  (sr.sortingLayerName == layerFrom)
            SetSortingLayer(sr, layerDest);
    }

    public static void SetSortingLayerChildren(GameObject root, string layerFrom, string layerDest)
    {
        var children = root.GetComponentsInChildren<Renderer>(true);
        foreach(var child in children)
        {
            SetSortingLayerConditionally(child, layerFrom, layerDest);
        }
    }

    public static void SetMaskLayerIDChildren(this SpriteMask parent, int frontID, int backID)
    {
        parent.frontSortingLayerID = frontID;
        parent.backSortingLayerID = backID;
        var children = parent.GetComponentsInChildren<SpriteMask>();
        foreach(var child in children)
        {
            child.frontSortingLayerID = frontID;
            child.backSortingLayerID = backID;
        }
    }

    public static void DestroyGameObjectIfNotNull(MonoBehaviour o)
    {
        if (o != null)
            UnityEngine.Object.Destroy(o.gameObject);
    }

    public static void ClearChildren(this GameObject go)
    {   
        foreach(Transform child in go.transform)
        {
            // Destroy is deferred to the end of the frame, so the children stay in the transform
            // during this loop and iterating it is not disturbed.
            Object.Destroy( child.gameObject );
        }
    }

    public static void ClearChildrenAddressable(GameObject go)
    {   
        foreach(Transform child in go.transform)
        {
            Global.AssetLoader.ReleaseInstance(child.gameObject);
        }
    }

    public static void ClearChildrenEditor(GameObject go)
    {
        // DestroyImmediate removes the child at once, so index 0 is always the next one until
        // childCount reaches zero.
        while (go.transform.childCount != 0)
            Object.DestroyImmediate( go.transform.GetChild(0).gameObject );
    }

    public static bool IsOnLayer(GameObject go, LayerMask mask)
    {
        // Bit test against the mask: layer 8 gives 1 << 8 = 256, which is non-zero only if bit 8
        // is set in mask.
        return ((1 << go.layer) & mask) != 0;
    }

    public static GameObject GetNamedChild(Transform parent, string childName)
    {
        // Find matches direct children or a slash-separated path; a miss logs an error and returns
        // null.
        var child = parent.transform.Find(childName);
        if (child == null)
            Debug.LogError($"Named child {childName} not found on parent {parent.name}.");
        else
            return child.gameObject;
        return null;
    }
    
    public static Transform GetNamedChildRecursive(this Transform parent, string childName)
    {
        // Searches from parent itself through active descendants only, returning the first name
        // match.
        foreach (var child in parent.GetComponentsInChildren<Transform>())
        {
            if (child.name == childName)
                return child;
        }
        return null;
    }

    public static void MoveObjectTo(GameObject destination, GameObject objToMove, string time)
    {
        // The destination is written as parent/name, so it needs a parent transform.
        DialogueManager.PlaySequence($"MoveObjectTo({destination.transform.parent.name}/{destination.name},{objToMove.name},{time});");
    }

    public static void MoveObjectTo(GameObject destination, GameObject objToMove, float time)
    {
        // time.ToString uses the invariant culture, so the decimal mark is always a point and
        // cannot split the sequence's arguments.
        GameObjectHelper.MoveObjectTo(destination, objToMove, time.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }
}
