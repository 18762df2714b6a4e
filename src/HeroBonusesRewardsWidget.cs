/*
 * Post-battle panel comparing standard and premium rewards, driven by a legacy Animation component
 * with an open clip and a close clip. SetValues only stores the numbers as text. Show activates
 * the object, writes the values into the labels and plays the open clip. Each clip starts a
 * coroutine that waits the clip's length and then reads two flags: _showNewValues makes a close be
 * followed by a label refresh and a reopen, and _onceReset makes the panel close, deactivate and
 * raise onHide. Hide and ShowNextValues set a flag, then either cut the running clip to its end or
 * start the close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Color = UnityEngine.Color;
public class HeroBonusesRewardsWidget : MonoBehaviour, ComponentBase2
{
    public UILabel nonPremiumStandAloneRpLabel;
    public UILabel premiumStandAloneRpLabel;
    public UILabel nonPremiumTpLabel;
    public UILabel premiumTpLabel;
    public UILabel tierLabel;
    public UILabel nonPremiumRpLabel;
    public UILabel premiumRpLabel;
    public UILabel otherPremiumPlayersLabel;
    public UILabel otherPremiumPlayersLabelDefault;
    public UILabel nonPremiumHeaderLabel;
    public UILabel premiumHeaderLabel;
    public string openingAnimationName = "open";
    public string closingAnimationName = "close";
    public Color InactiveColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    public Color ActiveColor = new Color(1f, 1f, 1f, 1f);
    private Animation _panelAnimation;
    private string non_p_RP_VALUE;
    private string p_RP_VALUE;
    private string tierValue;
    private string non_Premium_XpValue;
    private string premium_XpValue;
    private string premiumPlayersOnTeamValue;
    private bool _showNewValues;
    private bool _onceReset;
    private bool _youArePremium;
    /// <summary>
    /// Starts as an empty delegate, so Invoke needs no null check even when there are no
    /// subscribers.
    /// </summary>
    private Action _onHide = delegate { };
    private IRewardsPresenter _state;
    public event Action onHide
    {
        add
        {
            this._onHide += value;
        }
        remove
        {
            this._onHide -= value;
        }
    }
    [Svelto.IoC.Inject]
    internal IRewardsPresenter RewardsRegistry
    {
        private get
        {
            return this._state;
        }
        set
        {
            this._state = value;
        }
    }
    private void OnDestroy()
    {
        this.RewardsRegistry = null;
    }
    /// <summary>
    /// Hands this widget to the injected rewards registry once injection completes.
    /// </summary>
    public void OnDependenciesInjected()
    {
        this.RewardsRegistry.RegisterHeroBonusesRewardsWidget(this);
    }
    public void Hide()
    {
        this._showNewValues = false;
        this._onceReset = true;
        // Setting a running clip's time to its length snaps it to its last frame. The coroutine
        // that clip started still waits its full time, then sees _onceReset and closes,
        // deactivates and raises onHide. If nothing is playing, the close starts right away.
        if (this._panelAnimation.IsPlaying(this.closingAnimationName))
        {
            this._panelAnimation[this.closingAnimationName].time = this._panelAnimation[this.closingAnimationName].length;
        }
        else if (this._panelAnimation.IsPlaying(this.openingAnimationName))
        {
            this._panelAnimation[this.openingAnimationName].time = this._panelAnimation[this.openingAnimationName].length;
        }
        else
        {
            this.DoCloseAnimation();
        }
    }
    public void Show()
    {
        this._onceReset = false;
        this.gameObject.SetActive(true);
        // The Animation component is fetched here, so Hide and ShowNextValues need Show to have
        // run first.
        this._panelAnimation = base.GetComponent<Animation>();
        this.UpdateLabels();
        this.DoOpenAnimation();
    }
    public void ShowNextValues()
    {
        // Sets the flag that makes the next close coroutine rewrite the labels and play the open
        // clip again. The old values are swapped for those from the latest SetValues behind a
        // close and reopen.
        this._showNewValues = true;
        if (this._panelAnimation.IsPlaying(this.openingAnimationName))
        {
            this._panelAnimation[this.openingAnimationName].time = this._panelAnimation[this.openingAnimationName].length;
        }
        else if (this._panelAnimation.IsPlaying(this.closingAnimationName))
        {
            this._panelAnimation[this.closingAnimationName].time = this._panelAnimation[this.closingAnimationName].length;
        }
        else
        {
            this.DoCloseAnimation();
        }
    }
    private void DoCloseAnimation()
    {
        Fabric.EventManager.Instance.PostEvent("UI/MainMenu/SubMenu/Experience/MouseOut", 0);
        this._panelAnimation.Play(this.closingAnimationName);
        base.StartCoroutine(this.DoAfterAnimationDoneCloseCoroutine(this._panelAnimation[this.closingAnimationName].length));
    }
    private void DoOpenAnimation()
    {
        Fabric.EventManager.Instance.PostEvent("UI/MainMenu/SubMenu/Experience/MouseOver", 0);
        this._panelAnimation.Play(this.openingAnimationName);
        base.StartCoroutine(this.DoAfterAnimationDoneOpenCoroutine(this._panelAnimation[this.openingAnimationName].length));
    }
    private void UpdateLabels()
    {
        // The side the player belongs to gets ActiveColor and the other side gets InactiveColor,
        // which defaults to mid grey. The two Tp labels only get a colour here and never any text.
        if (this._youArePremium)
        {
            this.nonPremiumStandAloneRpLabel.color = this.InactiveColor;
            this.nonPremiumTpLabel.color = this.InactiveColor;
            this.nonPremiumRpLabel.color = this.InactiveColor;
            this.nonPremiumHeaderLabel.color = this.InactiveColor;
            this.premiumStandAloneRpLabel.color = this.ActiveColor;
            this.premiumTpLabel.color = this.ActiveColor;
            this.premiumRpLabel.color = this.ActiveColor;
            this.premiumHeaderLabel.color = this.ActiveColor;
        }
        else
        {
            this.nonPremiumStandAloneRpLabel.color = this.ActiveColor;
            this.nonPremiumTpLabel.color = this.ActiveColor;
            this.nonPremiumRpLabel.color = this.ActiveColor;
            this.nonPremiumHeaderLabel.color = this.ActiveColor;
            this.premiumStandAloneRpLabel.color = this.InactiveColor;
            this.premiumTpLabel.color = this.InactiveColor;
            this.premiumRpLabel.color = this.InactiveColor;
            this.premiumHeaderLabel.color = this.InactiveColor;
        }
        this.nonPremiumStandAloneRpLabel.text = this.non_p_RP_VALUE;
        this.premiumStandAloneRpLabel.text = this.p_RP_VALUE;
        this.tierLabel.text = this.tierValue;
        this.nonPremiumRpLabel.text = this.non_Premium_XpValue;
        this.premiumRpLabel.text = this.premium_XpValue;
        this.otherPremiumPlayersLabel.text = this.premiumPlayersOnTeamValue;
    }
    public void SetValues(uint nonPRP, uint PRP, string nonPTP, uint nonPXP, uint PXP, List<string> premiumPlayersOnTeam, bool youAreAlsoPremium)
    {
        this._youArePremium = youAreAlsoPremium;
        this.non_p_RP_VALUE = nonPRP.ToString();
        this.p_RP_VALUE = PRP.ToString();
        // nonPTP is already text and fills tierLabel.
        this.tierValue = nonPTP;
        this.non_Premium_XpValue = nonPXP.ToString();
        this.premium_XpValue = PXP.ToString();
        // Names are joined with ", ", so ["A", "B", "C"] becomes "A, B, C" and a single name
        // stands alone. An empty list falls back to the text the default label holds.
        if (premiumPlayersOnTeam.Count > 0)
        {
            this.premiumPlayersOnTeamValue = string.Empty;
            for (int i = 0; i < premiumPlayersOnTeam.Count; i++)
            {
                this.premiumPlayersOnTeamValue += premiumPlayersOnTeam[i];
                if (i < premiumPlayersOnTeam.Count - 1)
                {
                    this.premiumPlayersOnTeamValue += ", ";
                }
            }
        }
        else
        {
            this.premiumPlayersOnTeamValue = this.otherPremiumPlayersLabelDefault.text;
        }
    }
    public bool IsActive()
    {
        return base.gameObject.activeSelf;
    }
    private IEnumerator DoAfterAnimationDoneCloseCoroutine(float time)
    {
        Utility.Console.Log("Homie wait for "+time);
        yield return new WaitForSeconds(time);
        // After a close with _showNewValues set, the panel refreshes and reopens. The flag is then
        // cleared, so the next open coroutine closes only if _onceReset is set.
        if (this._showNewValues)
        {
            this.UpdateLabels();
            this.DoOpenAnimation();
        }
        this._showNewValues = false;
        if (this._onceReset)
        {
            base.gameObject.SetActive(false);
            this._onHide.Invoke();
        }
        yield break;
    }
    private IEnumerator DoAfterAnimationDoneOpenCoroutine(float time)
    {
        yield return new WaitForSeconds(time);
        // After an open, either flag means a close must follow; this is how a Hide or
        // ShowNextValues made during the opening takes effect.
        if (this._showNewValues || this._onceReset)
        {
            this.DoCloseAnimation();
        }
        yield break;
    }
}
