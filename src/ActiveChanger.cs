/*
 * Reacts to 2D trigger entries: when a collider carrying the configured tag enters, each entry in
 * the list has its target GameObject disabled, enabled or flipped, in list order.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActiveChanger : MonoBehaviour
{
    [Tooltip("Only this tag will trigger the change.")]
    [SerializeField]
    private string acceptedTag;

    [Tooltip("The objects you wish to change active status of")]
    [SerializeField]
    private List<GameObjectChangeState> objectsToChange = null;

    public enum ChangeMethod
    {
        Disable,
        Enable,
        Toggle
    }

    [System.Serializable]
    public class GameObjectChangeState
    {
        public GameObject obj;
        public ChangeMethod method;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag(acceptedTag))
        {
            foreach (GameObjectChangeState stateTransition in objectsToChange)
            {
                switch (stateTransition.method)
                {
                    case ChangeMethod.Disable:
                        stateTransition.obj.SetActive(false);
                        break;
                    case ChangeMethod.Enable:
                        stateTransition.obj.SetActive(true);
                        break;
                    case ChangeMethod.Toggle:
                        // Toggle reads activeInHierarchy, not activeSelf: an object switched on
                        // but sitting under an inactive parent counts as off, so toggling calls
                        // SetActive(true) and it stays hidden.
                        stateTransition.obj.SetActive(!stateTransition.obj.activeInHierarchy);
                        break;
                    default:
                        break;
                }
            }

        }
    }
}
