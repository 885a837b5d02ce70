/*
 * One playlist entry: Load makes it visible, optionally raises an animator bool, and fills its
 * title and icon.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Combat.UI
{
    public class PlaylistMenuItem : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI title;
        [SerializeField]
        private UnityEngine.UI.Image icon;
        [SerializeField]
        private Animator anim;

        public void Load(string itemName, Sprite itemIcon, string animEffectBool)
        {
            Show(true);
            // A null or empty name skips the animator. This class only ever sets the bool to true
            // and never clears it.
            if (!string.IsNullOrEmpty(animEffectBool))
            {
                anim.SetBool(animEffectBool, true);
            }
            Global.UI.UIHelper.SetText(title, itemName);
            Global.UI.UIHelper.SetImageSprite(icon, itemIcon);
        }

        public void Show(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}
