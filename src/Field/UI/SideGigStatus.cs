/*
 * Tracks a side gig's progress, and the default value 0 is Undiscovered.
 */
using Global;
using Global.UI;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.Localization;

namespace Field.UI
{
    public enum SideGigStatus
    {
        Undiscovered,
        Discovered,
        Complete
    }
}
