/*
 * Blocks UI input for delayInputSeconds whenever the Dialogue System shows a response menu, by
 * disabling the current EventSystem and re-enabling it later.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.UnityGUI;
using UnityEngine;
using UnityEngine.EventSystems;

public class ResponseMenuInputDelay : MonoBehaviour
{
    public float delayInputSeconds = 1f;
    EventSystem eventSystem;

    void OnConversationResponseMenu(Response[] responses)
    {
        eventSystem = EventSystem.current;
        if (eventSystem != null)
        {
            eventSystem.enabled = false;
            Invoke("EnableEventSystem", delayInputSeconds);
        } 
    }

    void EnableEventSystem()
    {
        if (eventSystem != null) 
        {
            eventSystem.enabled = true;
        }
    }

    void OnConversationEnd(Transform actor)
    {
        // Also re-enables at conversation end, so input is not left off if the conversation ends
        // before the delay runs out.
        EnableEventSystem();
    }
}
