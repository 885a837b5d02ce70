/*
 * Returns designer-assigned animation curves by name. A missing name is logged as an error, and
 * the dictionary lookup is still attempted afterwards.
 */
using MyBox;
using UnityEngine;

namespace Global
{
    public class AnimationCurves : MonoBehaviour
    {
        [SerializeField] private StringAnimationCurveDictionary curvesDict;
        public AnimationCurve Get(string name) 
        {
            if (!curvesDict.ContainsKey(name))
                Debug.LogError($"Animation Curves dictionary does not contain an entry for {name}");
            return curvesDict[name];
        }
    }
}
