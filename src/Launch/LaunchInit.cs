/*
 * Bootstraps the game. It resets the time scale and starts the loading animation. It then loads
 * the Global scene, then loads the title screen through the Global asset loader, and finally
 * destroys itself.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using System.Collections.Generic;
using TMPro;
using UnityEngine.Events;
using System.Linq;
using System;
using Core;
using System.Collections;
using UnityEngine.SceneManagement;

namespace Launch
{
    /// Responsible for initializing the game on the main menu.
    public class LaunchInit : MonoBehaviour
    {
        public Animator loadingPidge;
        public GameObject launchCamera;

        void Awake()
        {
            Time.timeScale = 1f;
            loadingPidge.SetBool("Moving", true);
            // Required because Global loads in Single mode, which unloads the launch scene.
            // Without this, that unload would destroy this object and stop its coroutine before
            // the title screen loads.
            DontDestroyOnLoad(gameObject);
            StartCoroutine(Launch());
        }

        private IEnumerator Launch()
        {
            yield return new WaitForSeconds(.2f);
            var op = Addressables.LoadSceneAsync("Global", LoadSceneMode.Single, true, 100); //load the global scene
            yield return op;
            yield return CommonObjects.GetGlobal().assetLoader.LoadSceneAsync("TitleScreen"); //load the title screen
            Destroy(this.gameObject); //destroy.
        }
    }
}
