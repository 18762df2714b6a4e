/*
 * View half of the practice high score. Start resets the label to its initial key, hides the
 * object, then registers with the injected presenter, whose RegisterView shows it again with the
 * stored score. Without a presenter it stays hidden.
 */
using UnityEngine;
using Svelto.IoC;
public sealed class HUDPracticeHighScoreUpdater : MonoBehaviour
{
    public UILabel highScoreValueLabel;
    private HUDPracticeHighScorePresenter _hudPracticeHighScorePresenter;
    [Inject]
    internal HUDPracticeHighScorePresenter HighScorePresenter
    {
        private get
        {
            return this._hudPracticeHighScorePresenter;
        }
        set
        {
            this._hudPracticeHighScorePresenter = value;
        }
    }
    public void Start()
    {
        this.highScoreValueLabel.text = "#hudLeveling:79_With the interval#";
        base.gameObject.SetActive(false);
        if (this.HighScorePresenter != null)
        {
            this.HighScorePresenter.RegisterView(this);
        }
    }
    public void OnDestroy()
    {
        if (this.HighScorePresenter != null)
        {
            this.HighScorePresenter.UnregisterView();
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
    public void UpdateHighScore(int newHighScore)
    {
        // Reactivates the object so that a new best arriving while it is hidden still becomes
        // visible.
        base.gameObject.SetActive(true);
        this.highScoreValueLabel.text = newHighScore.ToString();
    }
}
