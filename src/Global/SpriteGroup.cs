/*
 * Controls the alpha, sorting layer and active state of a set of sprite renderers as one group.
 * Awake gathers the renderers once and records each one's starting alpha and sorting layer. FadeIn
 * and RestoreSortingLayers later return to those recorded values. The static helpers read and
 * write color and mask interaction on SpriteRenderer or SpriteShapeRenderer and leave other
 * renderer types untouched. Fades run through Tween.Value callbacks that set the alpha at each
 * step.
 */
using System.Collections.Generic;
using System.Linq;
using PixelCrushers;
using Pixelplacement;
using UnityEngine;
using UnityEngine.U2D;

namespace Global
{
    public class SpriteGroup : MonoBehaviour
    {

        private struct SpriteInfo
        {
            public float alpha;
            public int sortingLayerID;
        }
        
        private Dictionary<Renderer, SpriteInfo> originalInfo;
        private List<Renderer> children;
        private void Awake()
        {
            // Includes inactive children and this GameObject's own renderer, and leaves out
            // SpriteMask. The list is fixed here, so renderers added after Awake are never faded
            // or restored.
            children = new List<Renderer>(GetComponentsInChildren<Renderer>(true).Where(r => !(r is SpriteMask)));
            originalInfo = new Dictionary<Renderer, SpriteInfo>();
            foreach (var r in children)
            {
                SpriteInfo info = new();
                info.alpha = GetColor(r).a;
                info.sortingLayerID = r.sortingLayerID;
                originalInfo[r] = info;
            }
        }

        public static void SetColor(Renderer r, Color c)
        {
            if (r is SpriteRenderer sr)
                sr.color = c;
            if (r is SpriteShapeRenderer ssr)
                ssr.color = c;
        }

        public static Color GetColor(Renderer r)
        {
            if (r is SpriteRenderer sr)
                return sr.color;
            if (r is SpriteShapeRenderer ssr)
                return ssr.color;
            // Other renderer types report opaque black. Their recorded alpha is therefore 1, and
            // SetAlpha has no effect on them.
            return Color.black;
        }
        
        public static void SetMaskInteraction(Renderer r, SpriteMaskInteraction smi)
        {
            if (r is SpriteRenderer sr)
                sr.maskInteraction = smi;
            if (r is SpriteShapeRenderer ssr)
                ssr.maskInteraction = smi;
        }

        public static void SetAlpha(Renderer sprite, float alpha)
        {
            Color c = GetColor(sprite);
            c.a = alpha;
            SetColor(sprite, c);
        }

        public void SetAlphas(float alpha)
        {
            foreach (var r in children)
            {
                SetAlpha(r, alpha);
            }
        }

        /// <summary>
        /// Each renderer tweens from its current alpha to the given target. FadeOut(0, 0.5f) on a
        /// sprite at alpha 0.8 animates 0.8 to 0 over half a second.
        /// </summary>
        public void FadeOut(float alpha, float time)
        {
            foreach (var r in children)
            {
                FadeSprite(GetColor(r).a, alpha, time, r);
            }
        }

        public void SetActive(bool active)
        {
            foreach (var r in children)
            {
                // This toggles each renderer's GameObject. That can include the group's own object
                // if it has a Renderer.
                r.gameObject.SetActive(active);
            }
        }

        public static void FadeSprite(float from, float to, float time, Renderer sprite)
        {
            Tween.Value(from,
                to,
                (newVal) => SetAlpha(sprite, newVal),
                time,
                0);
        }

        public void ShowSprite(Renderer sprite)
        {
            SetAlpha(sprite, 1f);
        }

        public void HideSprite(Renderer sprite)
        {
            SetAlpha(sprite, 0f);
        }

        public void FadeIn(float time)
        {
            foreach (var child in children)
            {
                // The target is the alpha captured in Awake, not 1. A sprite that started at 0.6
                // fades back to 0.6.
                Tween.Value(GetColor(child).a, originalInfo[child].alpha,
                    (newVal) => SetAlpha(child, newVal),
                    time,
                    0);
            }
        }

        public void RestoreSortingLayers()
        {
            foreach (var r in children)
            {
                r.sortingLayerID = originalInfo[r].sortingLayerID;
            }
        }
    }
}
