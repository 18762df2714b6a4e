/*
 * Shows and hides a range pop-up that registers itself with the injected TransitionController and
 * starts hidden. Showing activates it, posts the open sound and plays the opening clip. Hiding
 * posts the close sound and plays the closing clip. After that clip's length it deactivates,
 * clears isActive and asks the GuiScreenController to close the current screen.
 */
using System.Collections;
using Svelto.IoC;
using UnityEngine;

public sealed class RangeUpWidget : MonoBehaviour, ComponentBase2
{
    [Inject] internal TransitionController Registry { private get; set; }
    [Inject] internal GuiScreenController ScreenNavigator { private get; set; }

    public string openingAnimationName = ROB0vars.XAnimation.animRangePopup_in;
    public string closingAnimationName = ROB0vars.XAnimation.animRangePopup_out;

    private Animation anim;
    private bool isActive = false;

    public void OnDependenciesInjected()
    {
        Registry.rangeWidget = this;
    }

    private void Start()
    {
        anim = GetComponentInChildren<Animation>();
        // anim is fetched before deactivating, because GetComponentInChildren skips inactive
        // children by default.
        gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    public bool IsActive()
    {
        return isActive;
    }

    public void PlayShowAnimations()
    {
        gameObject.SetActive(true);

        Fabric.EventManager.Instance.PostEvent(ROB0vars.UI.main.UI_RangeOpen_ID, Fabric.EventAction.PlaySound);
        anim.Play(openingAnimationName);
        isActive = true;
    }

    public void PlayHideAnimations()
    {
        Fabric.EventManager.Instance.PostEvent(ROB0vars.UI.main.UI_RangeClose_ID, Fabric.EventAction.PlaySound);
        anim.Play(closingAnimationName);

        // isActive stays true until the closing clip's full length has passed.
        StartCoroutine(SetHiddenAfterAnimation(anim[closingAnimationName].length));
    }

    private IEnumerator SetHiddenAfterAnimation(float length)
    {
        // The loop body runs once, since it always ends at yield break after the first wait.
        while (true)
        {
            yield return new WaitForSeconds(length);
            gameObject.SetActive(false);
            isActive = false;

            ScreenNavigator.CloseCurrentThenOpen(GuiScreens.None, GuiInputType.Hide);

            yield break;
        }
    }

    public void SetValues(uint current, uint max)
    {

    }

    #region Called From Animation

    private void HideWidgetPlay()
    {
        Fabric.EventManager.Instance.PostEvent(ROB0vars.UI.main.UI_RangeOpen_ID, Fabric.EventAction.PlaySound);
    }

    private void HideWidgetComplete()
    {
        
    }

    private void HideBGPlay()
    {
        Fabric.EventManager.Instance.PostEvent(ROB0vars.UI.main.UI_RangeBg_ID, Fabric.EventAction.PlaySound);
    }

    #endregion
}
