/*
 * View for the practice kill count. Start writes the initial label key, hides the object and
 * registers with the injected presenter, whose RegisterView shows it with the current count;
 * OnDestroy unregisters.
 */
using UnityEngine;
using Svelto.IoC;
public sealed class HUDPracticeKillsUpdater : MonoBehaviour
{
    public UILabel killsValueLabel;
    private HUDPracticeKillsPresenter _hudPracticeKillsPresenter;
    [Inject]
    internal HUDPracticeKillsPresenter KillsPresenter
    {
        private get
        {
            return this._hudPracticeKillsPresenter;
        }
        set
        {
            this._hudPracticeKillsPresenter = value;
        }
    }
    public void Start()
    {
        this.killsValueLabel.text = "#hudLeveling:79_With the interval#";
        base.gameObject.SetActive(false);
        if (this.KillsPresenter != null)
        {
            this.KillsPresenter.RegisterView(this);
        }
    }
    public void OnDestroy()
    {
        if (this.KillsPresenter != null)
        {
            this.KillsPresenter.UnregisterView();
        }
    }
    public void Show()
    {
        base.gameObject.SetActive(true);
    }
    public void Hide()
    {
        base.gameObject.SetActive(false);
    }
    public void UpdateKillsValue(int killsCount)
    {
        // Unlike UpdateHighScore this never reactivates the object, so values written while it is
        // hidden appear only once Show runs.
        this.killsValueLabel.text = killsCount.ToString();
    }
}
