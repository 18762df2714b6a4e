/*
 * Builds a StateManager for an id from a list of names by registering each name with a fixed
 * prefix and then linking the states in list order.
 */
using ModularState.UserAction;

namespace ModularState
{
    /// <summary>
    /// This class is intended to be a multiton class for creating 
    /// instances of a StateManager.
    /// </summary>
	public class DynamicInstanceStateManager
	{
        #region Fields


        #endregion

        #region Events


        #endregion

        #region Constructors

        public DynamicInstanceStateManager()
        {
        }

        #endregion

        #region Properties

        #endregion

        #region Methods

        // Adds a prefix to each state name in the array
        public StateManager CreateAndLinkStates(string p_id, string[] p_names)
        {
            // Example: names Idle and Run register State-Idle and State-Run, linked with Idle
            // first.
            const string prefix = "State-";

            // Each call makes a new manager, and this class keeps nothing between calls, so
            // separate calls give independent managers.
            StateManager stateManager = new StateManager(p_id);

            // Create new states.
            for (int i = 0; i < p_names.Length; ++i)
            {
                stateManager.RegisterState(prefix + p_names[i]);
            }

            // Now link all states in chronological order.
            stateManager.LinkStates(StateManager.TransitionType.Chronological,
                UserActionExecutionPolicy.ExecuteInOrder);

            return stateManager;
        }

        #endregion
	}
}
