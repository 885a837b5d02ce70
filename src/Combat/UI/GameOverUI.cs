/*
 * Game-over buttons. OnClick stores the chosen action and starts the click cutscene.
 * PerformButtonAction later carries out that stored action: it reloads the current save slot or
 * quits to the title screen.
 */
using UnityEngine;

namespace Combat.UI
{
    public class GameOverUI : MonoBehaviour
    {
        public enum ButtonAction
        {
            LoadLastSave,
            TitleScreen,
        }

        private ButtonAction buttonAction;
        [SerializeField]
        private GameObject clickCutscene;

        /// <summary>
        /// action is the button's integer cast to ButtonAction: 0 loads the last save and 1 goes to
        /// title; any other value makes PerformButtonAction do nothing.
        /// </summary>
        public void OnClick(int action)
        {
            buttonAction = (ButtonAction)action;
            clickCutscene.SetActive(true);
            
            Global.UI.UIHelper.SelectObject(null);
        }

        public void PerformButtonAction()
        {
            var global = CommonObjects.GetGlobal();
            switch (buttonAction)
            {
                case ButtonAction.LoadLastSave:
                    global.gameSaver.RestartAndLoadGameAtSlot(global.gameSaver.slot);
                    break;
                case ButtonAction.TitleScreen:
                    global.gameSaver.QuitToTitle();
                    break;
            }
        }
    }
}
