/*
 * Drives the black overlay sprites for indoor transitions: an outer sprite faded between given
 * alphas, and inner sprites whose masks are reassigned between the IndoorBlack sorting layers
 * before inner1 fades in. Every fade lasts Consts.Field.IndoorFadeTime.
 */
using Global;
using UnityEngine;

namespace Field
{
    public class IndoorBlackEffects : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer outer;
        public SpriteRenderer inner0;
        public SpriteRenderer inner1;

        public void ResetValues()
        {
            // Outer starts fully clear, inner0 hidden but opaque, inner1 transparent.
            SpriteGroup.SetAlpha(outer, 0);
            inner0.gameObject.SetActive(false);
            SpriteGroup.SetAlpha(inner0, 1);
            SpriteGroup.SetAlpha(inner1, 0);
        }

        public void FadeOuter(float from, float to)
        {
            SpriteGroup.FadeSprite(from, to, Consts.Field.IndoorFadeTime, outer);
        }

        public void FadeInners(SpriteMask destMask, SpriteMask prevMask)
        {
            GameObjectHelper.SetMaskLayerIDChildren(prevMask, SortingLayer.NameToID("IndoorBlack0"), SortingLayer.NameToID("IndoorBlack0"));
            GameObjectHelper.SetMaskLayerIDChildren(destMask, SortingLayer.NameToID("IndoorBlack1"), SortingLayer.NameToID("IndoorBlack0"));

            // Alpha is forced to 0 first so the fade always starts from transparent.
            SpriteGroup.SetAlpha(inner1, 0);
            SpriteGroup.FadeSprite(0, 1, Consts.Field.IndoorFadeTime, inner1);
        }
    }
}
