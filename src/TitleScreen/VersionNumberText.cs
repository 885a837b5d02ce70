/*
 * Shows the application version with a "v" prefix in the assigned text when the object wakes.
 */
using TMPro;
using UnityEngine;

namespace TitleScreen
{
  public class VersionNumberText : MonoBehaviour
  {
    [SerializeField] TextMeshProUGUI versionText;

    void Awake()
    {
      versionText.text = "v" + Application.version;
    }
  }
}
