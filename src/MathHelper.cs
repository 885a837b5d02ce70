using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public static class MathHelper 
{
    private const float twoThirdsPi = 2.0943952f;

    // Convert a Hex value to Color(Color32)
    public static Color32 ToColor(int HexVal)
    {
        // Reads the lowest 24 bits as red, green and blue with full alpha, so 0x336699 gives (51,
        // 102, 153, 255).
        byte R = (byte)((HexVal >> 16) & 0xFF);
        byte G = (byte)((HexVal >> 8) & 0xFF);
        byte B = (byte)((HexVal) & 0xFF);
        return new Color32(R, G, B, 255);
    }

    // Convert a Hex string to Color(Color32)
    public static Color32 ToColor(this string HexString)
    {
        // Parses the string as hex without a prefix; a "#" or "0x" prefix makes int.Parse throw.
        return ToColor(int.Parse(HexString, NumberStyles.HexNumber));
    }

    // Really strict float equality, sometimes you want this for stuff that can be rounded
    // down to 0, but you don't want to rely on a required fill amount of 0.0f
    public static bool ApproximatelyZero(float value)
    {
        return Mathf.Abs(value) < 0.00001f;
    }

    // weight must add up to 1, with the most weighted object at the bottom of the list
    public static T SelectRandomWithWeights<T>(List<Pair<float, T>> table)
    {
        int index = 0;
        float weightSum = 0f;
        foreach(var pair in table)
            weightSum += pair.first;
        // Picks a point within the total weight and walks the table until the point is used up.
        float selection = UnityEngine.Random.Range(0.0f, weightSum);
        while (selection > 0f)
        {
            selection -= table[index].first;
            ++index;
        }
        --index;
        return table[index].second;
    }

    public static T SelectRandomFromList<T>(List<T> list)
    {
        // The integer Range excludes its upper bound, so every index is valid; an empty list
        // throws.
        return list[(UnityEngine.Random.Range(0, list.Count))];
    }
    
    // Fisher-Yates Shuffle
    private static System.Random rng = new System.Random();  

    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;  
        while (n > 1) {  
            n--;  
            // k runs from 0 to n, so each element can stay in place and every order is equally
            // likely.
            int k = rng.Next(n + 1);  
            T value = list[k];  
            list[k] = list[n];  
            list[n] = value;  
        } 
    }
    
    // Returns true if an arbitrary chance is less than a roll
    public static bool RNGRoll(float chance)
    {
        // The float Range includes 1, so a chance of 1 always succeeds and 0 succeeds only on an
        // exact 0.
        return UnityEngine.Random.Range(0f, 1f) <= chance;
    }

    public static Vector2 WorldToCanvas(Camera camera, RectTransform canvas, Vector3 worldBoundingBox) 
    {
        Vector2 ViewportPosition = (Vector2)camera.WorldToViewportPoint(worldBoundingBox);
        // Offsets from the canvas centre, so the viewport centre (0.5, 0.5) gives (0, 0).
        return new Vector2((canvas.sizeDelta.x * (ViewportPosition.x - 0.5f)),
                    (canvas.sizeDelta.y * (ViewportPosition.y - 0.5f)));
    }

    public static string GetLetter(int index)
    {
        string Letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        // The index wraps, so 26 gives "A" again; a negative index throws.
        return Convert.ToString(Letters[index % Letters.Length]);
    }

    public static int DirectSwappingJoystick(Player input)
    {
        Vector2 disector = input.GetAxis2D("DirectSwapHoriz", "DirectSwapVert");
        if (disector.magnitude > 0.5f)
        {
            // Atan2 takes x before y, so the angle is measured from straight up: the right third
            // gives 1, the left third gives 0 and the bottom third gives 2.
            float joyDir = Mathf.Atan2(disector.x, disector.y); 
            if(joyDir < 0f && joyDir > -twoThirdsPi)
            {
                return 0;   
            }
            else if(joyDir >= 0f && joyDir < twoThirdsPi)
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }
        // -1 means the stick is within the 0.5 deadzone.
        return -1;
    }
}
