/*
 * Stand-in for Rewired's UserData: the input definitions an input manager carries (players with
 * their default maps, actions and their categories, map categories and layouts per controller
 * type). Plain: lists that are filled in and handed to ReInput when the manager wakes.
 */
using System.Collections.Generic;

namespace Rewired.Data
{
    public sealed class UserData
    {
        public List<Player> players = new List<Player>();
        public List<InputAction> actions = new List<InputAction>();
        public List<InputCategory> actionCategories = new List<InputCategory>();
        public List<InputMapCategory> mapCategories = new List<InputMapCategory>();
        public List<InputLayout> keyboardLayouts = new List<InputLayout>();
        public List<InputLayout> mouseLayouts = new List<InputLayout>();
        public List<InputLayout> joystickLayouts = new List<InputLayout>();
    }
}
