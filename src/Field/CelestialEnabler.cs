/*
 * Each time this component is enabled, it shows or hides the field's celestial sky object
 * according to enableCelestialSky.
 */
using UnityEngine;

namespace Field {
    public class CelestialEnabler : MonoBehaviour {
        [SerializeField]
        private bool enableCelestialSky;

        private void OnEnable() {
            var field = CommonObjects.GetFieldMain();
            field.celestial.gameObject.SetActive(enableCelestialSky);
        }
    }
}
