/*
 * Every frame, copies chosen properties from another SpriteRenderer onto the one on this
 * GameObject. Each of these has its own toggle: the sprite graphic with its flips, the sorting
 * layer, and the GameObject layer. The copy runs in LateUpdate, after Update and animation have
 * run, so it picks up the source's state for the current frame. otherSprite must be assigned, in
 * the inspector or through SetMimic, before the first LateUpdate, and sprite is fetched in Start.
 */
using UnityEngine;

namespace Global
{
    [RequireComponent(typeof(SpriteRenderer))]  
    public class SpriteMimic : MonoBehaviour
    {
        private SpriteRenderer sprite;

        [SerializeField] private SpriteRenderer otherSprite;

        [Tooltip("Mimics other sprite's graphic & X, Y flips")]
        [SerializeField] private bool mimicSprite = true;

        [Tooltip("Mimics other sprite's sorting layer")]
        [SerializeField] private bool mimicSortingLayer;

        [Tooltip("Mimics other sprite's layer")]
        [SerializeField] private bool mimicLayer;


        void Start()
        {
            sprite = GetComponent<SpriteRenderer>();
        }

        public void SetMimic(SpriteRenderer other)
        {
            otherSprite = other;
        }

        void LateUpdate()
        {
            if (mimicSprite)
            {
                sprite.flipX = otherSprite.flipX;
                sprite.flipY = otherSprite.flipY;
                sprite.sprite = otherSprite.sprite;
            }

            if (mimicSortingLayer)
            {
                sprite.sortingLayerID = otherSprite.sortingLayerID;
            }

            if (mimicLayer)
            {
                sprite.gameObject.layer = otherSprite.gameObject.layer;
            }
        }
    }
}
