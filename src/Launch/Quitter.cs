using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Launch{ 
    /// This class contains an unfiltered function to quit the game.
    public class Quitter : MonoBehaviour
    {
        /// Quits the game.
        public void QuitGame(){
            // Application.Quit is ignored when running in the Editor.
            Application.Quit();
        }
    }
}
