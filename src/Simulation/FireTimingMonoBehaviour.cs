/*
 * Sits on a machine with weapons and holds the controller that times their firing: it hands the
 * controller the services it needs (the rail gun sounds, the lobby countdown, the charge ticker,
 * the player's slot) and runs it once a frame with the machine.
 */
using Svelto.IoC;
using UnityEngine;

namespace Simulation
{
    internal sealed class FireTimingMonoBehaviour : MonoBehaviour
    {
        public ControllerBase fireTiming;

        [Inject]
        internal RailGunSoundPlayer RailGunSounds { get; set; }

        [Inject]
        internal LobbyStartTimer LobbyCountdown { get; set; }

        [Inject]
        internal TargetAssignments Assignments { get; set; }

        [Inject]
        internal DelayedEventTicker ChargeTicker { get; set; }

        public ControllerBase FireTiming
        {
            get { return fireTiming; }
        }

        private void Update()
        {
            if (fireTiming != null)
            {
                fireTiming.Tick(gameObject);
            }
        }
    }
}
