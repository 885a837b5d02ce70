
/*
 * State behaviour whose OnBack hides the field's booster UI.
 */
namespace Field.UI
{
    using Core;
    using UnityEngine;

    public class BoosterMenuRoot : StateMachineBehaviour   
    {
        public void OnBack()
        {
            CommonObjects.GetFieldMain().boosterUI.Hide();
        }
    }
}
