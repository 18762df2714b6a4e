/*
 * Spreads the crosshairs of the local machine as far as its least accurate weapon now strays.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class CrosshairWeaponTracker : MonoBehaviour
{
    [Inject]
    internal CrosshairRegistry Crosshairs { private get; set; }

    void Update()
    {
        if (Crosshairs == null)
        {
            return;
        }
        float spread = 0f;
        WeaponAccuracyTracker[] trackers = GetComponentsInChildren<WeaponAccuracyTracker>();
        for (int i = 0; i < trackers.Length; i++)
        {
            if (trackers[i].gameObject.activeInHierarchy && trackers[i].GetAccuracy() != null)
            {
                spread = Mathf.Max(spread, trackers[i].GetAccuracy().GetTotalInaccuracy());
            }
        }
        Crosshairs.SetSpread(spread);
    }
}
