/*
 * Button handler that sets the game mode to test mode, then toggles the test mode screen through
 * the injected GUI controller.
 */
using UnityEngine;
using Svelto.IoC;

namespace Mothership
{
    public class TestModeButton : MonoBehaviour
    {
        [Inject] internal GuiScreenController GuiService
        {
            private get { return _guiService; }
            set
            {
                _guiService = value;
            }
        }

        [Inject] internal GameModeService GameModeService
        {
            private get { return _gameModeService; }
            set
            {
                _gameModeService = value;
            }
        }

        GuiScreenController _guiService;
        GameModeService _gameModeService;

        /// <summary>
        /// NGUI sends OnClick to the object that was clicked.
        /// </summary>
        private void OnClick()
        {
            GameModeService.SetGameMode(GameModeType.TestMode);
            GuiService.ToggleInput(GuiScreens.TestMode, GuiInputType.Toggle);
        }
    }
}
