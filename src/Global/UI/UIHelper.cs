/*
 * Static helpers shared by the UI code. They include null-tolerant setters for text, sprites,
 * colours, alpha and object activity, and a tweened fade. There is selection that tells
 * SelectableItem the change came from code, plus scroll-position math that ScrollRectPosition also
 * uses, and a render texture clear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using Pixelplacement;

namespace Global.UI{
    public class UIHelper{
        public static void ShowMouse(bool show){
            // The cursor is unlocked in both cases; only its visibility follows the flag.
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = show;
        }

        /// <summary>
        /// A null textbox is ignored. A FormattedTextDisplay on the same object receives the same
        /// raw value and refreshes, so its display stays in step.
        /// </summary>
        public static void SetText(TextMeshProUGUI textbox, string value){
            if(textbox == null){return;}
            textbox.text = value;
            FormattedTextDisplay formattedDisplay = textbox.GetComponent<FormattedTextDisplay>();
            if(formattedDisplay != null){
                formattedDisplay.formattedText = value;
                formattedDisplay.RefreshText();
            }
        }

        public static void SetImageSprite(Image image, Sprite sprite){
            if(image != null){
                image.sprite = sprite;
            }
        }

        public static void SetImageColor(Image image, Color color){
            if(image != null){
                image.color = color;
            }
        }

        public static void SetImageAlpha(Image image, float alpha){
            if(image != null){
                Color newCol = image.color;
                newCol.a = alpha;
                image.color = newCol;
            }
        }

        /// <summary>
        /// Tweens from one alpha to another over time after the delay, writing the alpha at each
        /// step.
        /// </summary>
        public static void FadeImage(Image image, float from, float to, float time, float delay = 0){
            Tween.Value(from, to, (newVal) => SetImageAlpha(image, newVal), time, delay);
        }

        //set active helper function for objects
        public static void SetActive(GameObject obj, bool enabled = true){
            if(obj != null){
                obj.SetActive(enabled);
            }
        }

        /// <summary>
        /// FirePlayerSelect is false while SetSelectedGameObject runs the select handlers, so
        /// onPlayerSelect does not fire. It is set back afterwards. Passing null clears the
        /// selection.
        /// </summary>
        public static void SelectObject(GameObject selection = null){
            SelectableItem s = selection == null ? null : selection.GetComponent<SelectableItem>();
            if(s != null){
                s.FirePlayerSelect = false;
                s.Preselect();
            }
            EventSystem.current.SetSelectedGameObject(selection);
            if(s != null){
                s.FirePlayerSelect = true;
            }
        }

        /// <summary>
        /// Puts the item's depth minus half its height at the top of the view, the same rule
        /// ScrollRectPosition uses for items above the view.
        /// </summary>
        public static void PreScrollTo(ScrollRect sr, RectTransform selectedRect){
            //we need to set this so it's done before the game actually selects the item
            //this way it will only actually scroll to where the selected object is once it is reselected and running smoothly
            RectTransform c = sr.content;
            float y = GetScrollY(sr, selectedRect) - (selectedRect.rect.height / 2);
            c.anchoredPosition = new Vector2(c.anchoredPosition.x, y);
        }
        /// <summary>
        /// The item's depth below the content pivot in the scroll rect's local space. For example,
        /// content at local y 0 and an item at -300 gives 300.
        /// </summary>
        public static float GetScrollY(ScrollRect sr, RectTransform selectedRect){
            return sr.transform.InverseTransformPoint(sr.content.position).y - sr.transform.InverseTransformPoint(selectedRect.position).y;
        }

        //wait a frame and then select an object (so other objects that need to unselect in the same frame don't mess everything up)
        public static IEnumerator ActivateThenSelect(GameObject obj){
            // This must run through StartCoroutine: activation happens at once, and selection
            // happens after the end of the frame.
            obj.SetActive(true);
            yield return new WaitForEndOfFrame();
            SelectObject(obj);
        }

        /// <summary>
        /// Clears depth and colour to transparent, then restores the previously active render
        /// target so later rendering goes where it did before.
        /// </summary>
        public static void ClearRenderTexture(RenderTexture target){
            RenderTexture old = RenderTexture.active;
            RenderTexture.active = target;
            GL.Clear(true, true, Color.clear);
            RenderTexture.active = old;
        }
    }
}
