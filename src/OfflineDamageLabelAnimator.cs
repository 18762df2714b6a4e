/*
 * The damage labels of an offline battle: a label over a hit target shows for a moment and goes.
 */
using System.Collections;
using UnityEngine;

internal sealed class OfflineDamageLabelAnimator : IDamageLabelAnimator
{
    const float ShowSeconds = 1f;

    public IEnumerator AnimateLabel(GameObject target, UILabel label)
    {
        label.gameObject.SetActive(true);
        float shown = 0f;
        while ((shown += Time.deltaTime) < ShowSeconds)
        {
            yield return null;
        }
        label.gameObject.SetActive(false);
    }
}
