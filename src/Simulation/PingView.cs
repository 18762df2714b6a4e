/*
 * Keeps the latest ping total from PingMonitor and draws it as green text in the top-left corner
 * using immediate-mode GUI.
 */
using UnityEngine;
using Svelto.IoC;

namespace Simulation
{
    public class PingView : MonoBehaviour, ComponentBase2
    {
        int pingTotal = 0;

        [Inject]
        internal PingMonitor PingEvents { private get; set; }

        public void OnDependenciesInjected()
        {
            // The listener is added once dependencies are injected; OnDestroy removes it only if
            // injection happened.
            PingEvents.AddPingListener(OnPlayerPingAdded);
        }

        void OnDestroy()
        {
            if (PingEvents != null)
            {
                PingEvents.RemovePingListener(OnPlayerPingAdded);
            }
        }

        void OnPlayerPingAdded(int newPingTotal)
        {
            // The listener passes the running total, so it is stored rather than added.
            pingTotal = newPingTotal;
        }

        void OnGUI()
        {
            Color originalColor = GUI.color;
            GUI.color = Color.green;

            // Create a rect in the top left corner and write the ping stuff
            GUI.Label(new Rect(10, 10, 500, 20), "Ping Amount: " + pingTotal.ToString());

            // The colour is restored after drawing so other OnGUI code is not tinted.
            GUI.color = originalColor;
        }

    }
}
