/*
 * Stand-in for Rewired's input definitions: actions, action and map categories, and map layouts.
 * Plain: each keeps the values it is given (they come from the input manager's user data).
 */
namespace Rewired
{
    public class InputAction
    {
        public int id { get; set; }
        public string name { get; set; }
        public InputActionType type { get; set; }
        public int categoryId { get; set; }
        public bool userAssignable { get; set; }
        public string descriptiveName { get; set; }
        public string positiveDescriptiveName { get; set; }
        public string negativeDescriptiveName { get; set; }
    }

    public class InputCategory
    {
        public int id { get; set; }
        public string name { get; set; }
        public string descriptiveName { get; set; }
        public bool userAssignable { get; set; }
    }

    public class InputMapCategory : InputCategory
    {
    }

    public class InputLayout
    {
        public int id { get; set; }
        public string name { get; set; }
    }
}
