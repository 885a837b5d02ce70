/*
 * Logging helpers that report an error for a null item or a missing component, while still handing
 * back control or the result.
 */
using UnityEngine;

public class Logging
{
    public static void NullError<T>(T item, string formattedMessage, string itemName)
    {
        if (item == null)
            Debug.LogError(string.Format(formattedMessage, itemName));
    }

    public static T GetComponent<T>(GameObject item)
    {
        T comp = item.GetComponent<T>();
        if (comp == null)
            Debug.LogError($"The GameObject {item.name} has no {typeof(T).Name} component attached");
        return comp;
    }
}
