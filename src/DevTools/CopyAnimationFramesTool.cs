using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using DevTools;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace DevTools
{
    public class CopyAnimationFramesTool : MonoBehaviour
    {
        [Tooltip("The animation clip (.anim) file you'd like to copy FROM.")]
        public AnimationClip sourceAnimationClip;

        [Tooltip("The destination clip's image file (.png, etc.) to pull sprites from.")]
        public Texture2D destinationImage;

        [Tooltip("This field is both used to search the destination image's individual sprite names for matches, AND it is also used as the name of the destination .anim file itself when copied. NOTE: THIS MEANS THIS TOOL WILL THROW AN ERROR IF THIS FIELD HERE DOESN'T MATCH ANY SPRITE NAMES IN THE DESTINATION IMAGE YOU SPECIFIED!!!!!")]
        public string destinationAnimationClipName;

        [Tooltip("Destination path that the copied .anim file will reside in.")]
        public string destinationAnimationPath;

        public string GetNumber(Sprite spr)
        {
            return Regex.Match(spr.name, @"\d+$").Value;
        }

        public Dictionary<string, Sprite> GetSprites(List<Sprite> sprites, string query)
        {
            Dictionary<string, Sprite> nums = new Dictionary<string, Sprite>();

            foreach (Sprite spr in sprites)
            {
                if (spr.name.Contains(query))
                {
                    string num = GetNumber(spr);

                    nums[num] = spr;
                }
            }

            return nums;
        }
    }
}
