/*
 * Registers methods with the Dialogue System's Lua by name; the one-name overload uses the same
 * name in Lua and C#.
 */
using PixelCrushers.DialogueSystem;
using System.Reflection;
using UnityEngine;

public class LuaHelper
{
    public static void Register(string name, object regObj)
    {
        Register(name, regObj, name);
    }

    public static void Register(string funcName, object regObj, string methodName)
    {
        Lua.RegisterFunction(funcName, regObj, regObj.GetType().GetMethod(methodName));
    }

    public static void Unregister(string funcName)
    {
        Lua.UnregisterFunction(funcName);
    }
}
