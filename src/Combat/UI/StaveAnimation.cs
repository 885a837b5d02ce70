/*
 * Holds the animators for a stave effect and exposes two adjustments: mirroring the effect image
 * horizontally and choosing an add-on sprite by index.
 */
using Core;
using System.Collections.Generic;
using UnityEngine;

namespace Combat.UI
{
    public class StaveAnimation : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.UI.Image addOnImage;
        [SerializeField]
        private Transform effectImage;

        [SerializeField]
        private List<Sprite> addOnSprites;

        public Animator animator;
        public Animator harmonyEffect;

        public bool isPet;

        public void FlipEffectImage(bool flip)
        {
            var scale = effectImage.localScale;
            // The x scale is forced to exactly -1 or 1, so any other x scale on the image is
            // replaced.
            scale.x = flip ? -1 : 1;
            effectImage.localScale = scale;
        }

        public void SetAddOnSprite(int addOnIndex)
        {
            // addOnIndex must be a valid index into addOnSprites.
            addOnImage.sprite = addOnSprites[addOnIndex];
        }
    }
}
