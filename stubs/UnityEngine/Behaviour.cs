/* Stand-in for the engine's Behaviour: a component that can be enabled and disabled. Changing
   enabled calls OnEnable/OnDisable through EngineHost when the object is active. */
namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool enabledFlag = true;
        internal bool awoken;
        internal bool enableCalled;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                if (gameObject != null)
                {
                    EngineHost.SyncBehaviour(this);
                }
            }
        }

        /* Sets the flag without lifecycle calls (Instantiate copies it before waking the copy). */
        internal void SetEnabledQuietly(bool value)
        {
            enabledFlag = value;
        }

        public bool isActiveAndEnabled
        {
            get { return enableCalled && !destroyed; }
        }
    }
}
