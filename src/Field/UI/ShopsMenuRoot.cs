/*
 * State behaviour whose OnBack hides the shop menu UI.
 */
namespace Field.UI
{
    using Core;
    using UnityEngine;

    public class ShopsMenuRoot : StateMachineBehaviour
    {
        public void OnBack()
        {
           CommonObjects.GetShopsMenuUI().Hide();
        }
    }
}
