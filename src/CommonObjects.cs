/*
 * Static lookups that locate the scene's central objects by tag and hand out their members, so
 * callers reach party, inventory, UI, audio, field, combat and camera objects without holding
 * references. Every call searches again with FindWithTag, and nothing is cached. The field and
 * combat getters throw when their tagged object is absent, so FieldMainExists and CombatMainExists
 * let callers check first.
 */
using Audio;
using Combat;
using Core;
using Field;
using Field.UI;
using Rewired;
using Global;
using Global.UI;
using PixelCrushers.DialogueSystem;
using Rewired.Integration.UnityUI;
using UnityEngine.EventSystems;
using UnityEngine;

public class CommonObjects
{
    public static GlobalMain GetGlobal()
    {
        // With no object tagged GlobalMain, FindWithTag returns null and GetComponent then throws,
        // so every getter built on GetGlobal fails the same way.
        return GameObject.FindWithTag("GlobalMain").GetComponent<GlobalMain>();
    }

    public static Party GetParty()
    {
        return GetGlobal().core.party;
    }

    public static Inventory GetInventory()
    {
        return GetGlobal().core.inventory;
    }

    public static StatDamageCalculator GetDamageCalc()
    {
        return GetGlobal().damCalc;
    }

    public static GlobalUI GetGlobalUI()
    {
        return GetGlobal().globalUI;
    }

    public static FMODSoundEvents GetFMODSoundEvents()
    {
        return GetGlobal().fmodSoundEvents;
    }

    public static FieldMain GetFieldMain()
    {
        return GameObject.FindWithTag("FieldMain").GetComponent<FieldMain>();
    }

    public static bool FieldMainExists()
    {
        return GameObject.FindWithTag("FieldMain") != null;
    }

    public static FieldCombatBridge GetFieldCombatBridge()
    {
        return GetFieldMain().bridge;
    }

    public static FieldPlayer GetFieldPlayer()
    {
        return GetFieldMain().player;
    }

    public static MainMenuUI GetMainMenuUI()
    {
        return GetFieldMain().mainMenuUI;
    }

    public static ShopsMenuUI GetShopsMenuUI()
    {
        return GetFieldMain().shopUI;
    }

    public static TreasureUI GetTreasureUI()
    {
        return GetFieldMain().treasureUI;
    }

    public static CombatMain GetCombatMain()
    {
        return GameObject.FindWithTag("CombatMain").GetComponent<CombatMain>();
    }

    public static bool CombatMainExists()
    {
        return GameObject.FindWithTag("CombatMain") != null;
    }

    public static RewiredStandaloneInputModule GetInputModule()
    {
        return EventSystem.current.GetComponent<RewiredStandaloneInputModule>();
    }

    public static Camera GetMainCamera()
    {
        return GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
    }

    public static SmoothCameraFollow2D GetSmoothFollow2D()
    {
        GameObject fieldCam = GameObject.FindWithTag("MainCamera");
        // Unlike GetMainCamera, this returns null instead of throwing when no object is tagged
        // MainCamera.
        return fieldCam != null ? fieldCam.GetComponent<SmoothCameraFollow2D>() : null;
    }

    public static void EnableSmoothCameraFollow(bool enable)
    {
        GameObject fieldCam = GameObject.FindWithTag("MainCamera");
        SmoothCameraFollow2D follow = fieldCam != null ? fieldCam.GetComponent<SmoothCameraFollow2D>() : null;
        // Does nothing when there is no camera or it has no follow component.
        if (follow != null)
            follow.Enable(enable);
    }

    // Member must have been added to the GlobalAssetDictionary
    public static Sprite GetGlobalSprite(Item item, string fieldName)
    {
        string memberName = item.LookupValue(fieldName);
        // An empty or missing field only logs an error; the sprite lookup below still runs with
        // that value.
        if (string.IsNullOrEmpty(memberName))
            Debug.LogError($"Field '{fieldName}' not found on item named {item.Name}");
        return GetGlobal().assetLoader.GetGlobalSprite(memberName);
    }
}
