/*
 * The look and sound of the alignment rectifier effect on other players' machines, set in the
 * battle scene: the pooled particle effect, when its outro starts and its loop sound starts and
 * stops, and its intro, loop and outro sounds. Once injected it hands itself to the alignment
 * rectifier presenter, and takes itself back when it goes.
 */
using Svelto.IoC;
using UnityEngine;

public sealed class AlignmentRectifierData : MonoBehaviour, ComponentBase2
{
    public GameObject particleEffectTemplate;
    public float outroStartTime = 2f;
    public float loopSoundStartDelay = 0.5f;
    public float loopSoundStopTime = 2f;
    public string audioIntroEffect = string.Empty;
    public string audioLoopEffect = string.Empty;
    public string audioOutroEffect = string.Empty;

    [Inject]
    internal AlignmentRectifierPresenter Presenter { private get; set; }

    public void OnDependenciesInjected()
    {
        Presenter.SetData(this);
    }

    void OnDestroy()
    {
        if (Presenter != null)
        {
            Presenter.ClearData(this);
        }
    }
}
