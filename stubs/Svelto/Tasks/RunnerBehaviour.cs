/*
 * Stand-in for the framework's RunnerBehaviour (Svelto.Tasks): the hidden component whose
 * coroutines run the tasks. Its object survives scene loads, and isQuitting tells runners that
 * the application is shutting down, so that they start nothing new; a new runner starts afresh.
 */
using UnityEngine;

namespace Svelto.Tasks
{
    public class RunnerBehaviour : MonoBehaviour
    {
        static bool _isQuitting;

        public static bool isQuitting
        {
            get { return _isQuitting; }
        }

        void Awake()
        {
            _isQuitting = false;
            DontDestroyOnLoad(gameObject);
        }

        void OnApplicationQuit()
        {
            _isQuitting = true;
        }
    }
}
