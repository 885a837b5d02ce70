/*
 * Each time the object is enabled, loads a sprite from Resources using the path stored as a string
 * in the named Dialogue System Lua variable, and assigns it to this object's Image. Changes to the
 * variable show only on the next enable.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;
using UnityEngine.UI;

namespace Global.UI{
    [RequireComponent(typeof(Image))]
    public class VariableImage : MonoBehaviour{
        [SerializeField] private string variableName;
        
        void OnEnable(){
            UpdateImage();
        }

        void UpdateImage(){
            GetComponent<Image>().sprite = Resources.Load<Sprite>(DialogueLua.GetVariable(variableName).AsString);
        }
    }
}
