/*
 * The HUD marker that tells the local player they have been spotted: Show makes it visible for
 * the given number of seconds.
 */
using UnityEngine;

namespace Simulation
{
    public sealed class SpottedMarkerView : MonoBehaviour
    {
        float _hideTime;

        public void Show(float seconds)
        {
            _hideTime = Time.time + seconds;
            gameObject.SetActive(true);
        }

        void Update()
        {
            if (Time.time >= _hideTime)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
