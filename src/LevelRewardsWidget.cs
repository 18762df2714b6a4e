/*
 * Shows the end-of-match reward summary and plays its open and close animations with sound events.
 * When dependencies are injected, it registers itself on the rewards presenter. Start hides the
 * object. PlayShowAnimations activates it and marks it active, PlayHideAimations plays the closing
 * clip and runs a callback once the clip's length has passed, and Hide deactivates it. SetValues
 * writes each reward category to its label and takes the final reward points apart. It divides out
 * the premium, other-players and first-match multipliers to fill three pairs of standard and
 * premium totals. It also greys out the column that does not match the player's account.
 */
using Fabric;
using log4net.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Utility;

public sealed class LevelRewardsWidget : MonoBehaviour, ComponentBase2, IViewComponent
{
    //standart users
    public UILabel StandartAccountLabel;
    public UILabel PremiumAccountLabel;
    public GameObject TotalX2BonusPanel;
    public UILabel RPX2BonusValue;
    public UILabel RPX2BonusPremium;
    public UILabel TTX2BonusValue;
    public UILabel TTX2BonusPremium;
    public UILabel VictoryLabel;
    public UILabel DefeatLabel;
    public UILabel DestroyedLabel;
    public GameObject RankedPanel;
    public UILabel DamageValue;
    public UILabel DefendingValue;
    public UILabel ProtectionValue;
    public UILabel KillValue;
    public UILabel AssistValue;
    public UILabel ScoutValue;
    public UILabel BaseCaptureValue;
    public UILabel CurrentTierLabel1;
    public UILabel CurrentTierLabel2;

    public UILabel RPCollectedValue;
    public UILabel RPCollectedPremium;
    public UILabel KillChainTitle;
    public UILabel KillChainValue;
    public UILabel KillChainPremium;
    public UILabel NoobBonusTitleLabel;
    public UILabel NoobBonusValue;
    public UILabel NoobBonusPremium;
    public UISprite NoobBonusRPSprite;
    public UILabel BaseCapturePremium;
    public UISprite BaseCaptureRPSprite;
    public UILabel WinBonusTitle;
    public UILabel WinBonusValue;
    public UILabel WinBonusPremium;
    public UISprite WinBonusRPSprite;
    public UILabel TotalValue;
    public UILabel TotalPremium;
    public UILabel TechPointsValue;
    public UILabel TechPointsPremium;
    public GameObject ScoutingBonusPanel;
    public UILabel ScoutingBonusValue;
    public UILabel ScoutingBonusPremium;
    public GameObject DefendTheBaseBonusPanel;
    public UILabel DefendTheBaseBonusValue;
    public UILabel DefendTheBaseBonusPremium;
    public GameObject AssistBonusPanel;
    public UILabel AssistBonusValue;
    public UILabel AssistBonusPremium;
    public GameObject ProtectTeamMateBonusPanel;
    public UILabel ProtectTeamMateBonusValue;
    public UILabel ProtectTeamMatePremium;
    public UILabel UnderdogBonus;
    public UILabel additionalPremiumRpBasicPlayer;
    public UILabel additionalPremiumRpPremiumPlayer;
    public UILabel premiumSummaryLabel;
    public UILabel receivedPremiumPlayersListLabel;
    public UILabel healCpuBonusLabel;
    public UILabel healAssistBonusLabel;
    public UILabel spotBonusLabel;
    public UILabel BaseCaptureTitle;
    public UILabel ProtoniumDestroyedTitle;

    public string openingAnimationName = "LevelRewards_Open";
    public string closingAnimationName = "LevelRewards_Close";

    /// <summary>
    /// Tint that SetValues gives to the labels of whichever column (standard or premium) the player
    /// does not belong to.
    /// </summary>
    public Color InactiveColor;
    public bool AudioPlayNoobBonus;

    /// <summary>
    /// Found among the children in Start; PlayShowAnimations and PlayHideAimations need it to be
    /// set.
    /// </summary>
    private Animation anim;
    /// <summary>
    /// Set to true by PlayShowAnimations and back to false only by Hide, so it stays true while the
    /// closing animation runs.
    /// </summary>
    private bool isActive;

    private IRewardsPresenter _rewardsPresenter;
    /// <summary>
    /// Source of the premium rank percentage, the bonus each premium participant adds and the cap
    /// on that bonus, all read in SetValues.
    /// </summary>
    private PremiumTimer _bonusData;

    [Svelto.IoC.Inject]
    internal IRewardsPresenter RewardsPresenter
    {
        private get { return _rewardsPresenter; }
        set { _rewardsPresenter = value; }
    }

    [Svelto.IoC.Inject]
    internal PremiumTimer BonusData
    {
        private get { return _bonusData; }
        set { _bonusData = value; }
    }

    public void OnDependenciesInjected()
    {
        // Hands this widget to the presenter, which can then drive SetValues and the show and hide
        // calls.
        RewardsPresenter.onLevelRewardsWidgetLoaded = this;
    }

    void Start()
    {
        anim = GetComponentInChildren<Animation>();
        // The widget starts hidden; PlayShowAnimations reactivates it before playing anything.
        gameObject.SetActive(false);
    }

    void OnDisable()
    {
        // Stops a pending hide coroutine, so its callback does not fire after the widget has been
        // disabled mid-close.
        StopAllCoroutines();
    }

    public bool IsActive()
    {
        return isActive;
    }

    public void PlayShowAnimations()
    {
		// Activation has to come first, because an Animation on an inactive object does not play.
		gameObject.SetActive(true);

        EventManager.Instance.PostEvent("Player_GameSummary_Enter", EventAction.PlaySound);
        anim.Play(openingAnimationName);

        isActive = true;
    }

    public void PlayHideAimations(Action callback)
    {
        EventManager.Instance.PostEvent("Player_GameSummary_Leave", EventAction.PlaySound);

        anim.Play(closingAnimationName);
        // Waits the closing clip's full length before invoking the callback; the object stays
        // active until Hide is called.
        StartCoroutine(hide(anim[closingAnimationName].length, callback));
    }

    private IEnumerator hide(float delay, Action callback)
    {
        yield return new WaitForSeconds(delay);
        callback();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        isActive = false;
    }

    public void SetValues(ResultType result,
                          uint levelRewardPoints,
                          uint completedGoalsReward,
                          uint repairReward,
                          uint defendingReward,
                          uint protectReward,
                          uint killsReward,
                          uint assistReward,
                          uint upkeepReward,
                          uint scoutReward,
                          uint spotBonus,
                          uint winReward,
                          float underdogBonus,
                          Boolean isFirstMatch,
                          Boolean isRanked,
                          List<string> premiumUsers,
                          string currentTier,
                          uint KipContribution,
                          GameModeType currentGameMode)
    {
        try
        {
            string playerName = PlayerIOSession.GetInstance().GetUserId();
            // Premium status means the current user id appears in the list passed in.
            bool playerHasPremiumAccount = premiumUsers.Contains(playerName);
            float premiumModifier = 1f;
            // A rank of 50 gives 1.5. The percentage scales the premium column even when the
            // player is not premium, so that column shows what premium would have earned.
            float premiumPercentage = 1f + BonusData.GetRank() * 0.01f;

            if (playerHasPremiumAccount)
                premiumModifier = premiumPercentage;

            // The count still includes this player if they are premium, because the player is
            // removed from the list only further down.
            float defaultOthersModifier = getdefaultOthersModifier(premiumUsers.Count, playerHasPremiumAccount, BonusData.GetScore(), BonusData.GetBonus());

            float x2BonusModifier = 1f;
            if (isFirstMatch)
                x2BonusModifier = 2f;

            VictoryLabel.gameObject.SetActive(result == ResultType.Win);
            DefeatLabel.gameObject.SetActive(result == ResultType.Loss);
            DestroyedLabel.gameObject.SetActive(result == ResultType.Destroyed);

            DamageValue.text = completedGoalsReward.ToString();
            DefendingValue.text = defendingReward.ToString();
            ProtectionValue.text = protectReward.ToString(); // protect
            KillValue.text = killsReward.ToString(); // kills
            AssistValue.text = assistReward.ToString(); // assist
            ScoutValue.text = scoutReward.ToString(); // scout
            spotBonusLabel.text = spotBonus.ToString(); // spot bonus
            // Standard modes show KipContribution under the protonium title; other modes show
            // winReward under the base-capture title.
            if (GameModeRules.IsStandardMode(currentGameMode))
            {
                BaseCaptureTitle.gameObject.SetActive(false);
                ProtoniumDestroyedTitle.gameObject.SetActive(true);
                BaseCaptureValue.text = KipContribution.ToString();
            }
            else
            {
                BaseCaptureTitle.gameObject.SetActive(true);
                ProtoniumDestroyedTitle.gameObject.SetActive(false);
                BaseCaptureValue.text = winReward.ToString();
            }
            healAssistBonusLabel.text = upkeepReward.ToString();
            healCpuBonusLabel.text = repairReward.ToString(); //heal cpu bonus
            UnderdogBonus.text = GameObjectUtility.FormatCompactNumber(underdogBonus);

            CurrentTierLabel1.text = currentTier;
            CurrentTierLabel2.text = currentTier;

            TotalX2BonusPanel.SetActive(isFirstMatch);
            RankedPanel.SetActive(isRanked);

            // Only the labels of the column the player is not in are recoloured; nothing here
            // resets the colour of the other column.
            if (playerHasPremiumAccount)
            {
                StandartAccountLabel.color = InactiveColor;
                TotalValue.color = InactiveColor;
                TechPointsValue.color = InactiveColor;
                RPX2BonusValue.color = InactiveColor;
                TTX2BonusValue.color = InactiveColor;
                additionalPremiumRpBasicPlayer.color = InactiveColor;
            }
            else
            {
                PremiumAccountLabel.color = InactiveColor;
                TotalPremium.color = InactiveColor;
                TechPointsPremium.color = InactiveColor;
                RPX2BonusPremium.color = InactiveColor;
                TTX2BonusPremium.color = InactiveColor;
                additionalPremiumRpPremiumPlayer.color = InactiveColor;
            }

            // Removing every multiplier gives the base value. Worked example: 300 points, premium
            // rank 50 (1.5), others modifier 1.2, first match (2) gives 300/3.6 = 83.3. That shows
            // as 83 standard and 125 premium.
            float rewardValueModifier = levelRewardPoints / (premiumModifier * defaultOthersModifier * x2BonusModifier);
            TotalValue.text = Mathf.RoundToInt(rewardValueModifier).ToString();
            TotalPremium.text = Mathf.RoundToInt(rewardValueModifier * premiumPercentage).ToString();
            AnalyticsEvents.LogWaitSplit("PVP_RESULT_INFO_TOTAL_SC", currentGameMode.ToString(), Mathf.RoundToInt(rewardValueModifier));

            // Keeps the other-players bonus in. With the same example, 300/3 = 100, which shows as
            // 100 standard and 150 premium.
            rewardValueModifier = levelRewardPoints / (premiumModifier * x2BonusModifier);
            additionalPremiumRpBasicPlayer.text = Mathf.RoundToInt(rewardValueModifier).ToString();
            additionalPremiumRpPremiumPlayer.text = Mathf.RoundToInt(rewardValueModifier * premiumPercentage).ToString();

            // Also keeps the first-match doubling. With the example, 300/1.5 = 200 standard and
            // 300 premium.
            rewardValueModifier = levelRewardPoints / premiumModifier;
            RPX2BonusValue.text = Mathf.RoundToInt(rewardValueModifier).ToString();
            RPX2BonusPremium.text = Mathf.RoundToInt(rewardValueModifier * premiumPercentage).ToString();
            AnalyticsEvents.LogWaitSplit("PVP_RESULT_INFO_DOUBLE_TECH_POINT", currentGameMode.ToString(), (Int32)levelRewardPoints);

            // This changes the caller's list, so only the other premium players are listed below.
            // If the player is not in the list, it is left as it was.
            premiumUsers.Remove(playerName);

            var stringList = new StringBuilder();
            // Joins the names with ", " and puts no separator after the last one.
            for (var i = 0; i < premiumUsers.Count; i++)
            {
                stringList.Append(premiumUsers[i]);
                if (i < premiumUsers.Count - 1)
                {
                    stringList.Append(", ");
                }
            }

            // With no other premium players, a localized text is shown instead of an empty label.
            if (premiumUsers.Count > 0)
                receivedPremiumPlayersListLabel.text = stringList.ToString();
            else
                receivedPremiumPlayersListLabel.text = LocalizedStringTable<LocalizationTable>.GetInstance().Localize("XT_0_Selection");

        }
        catch (Exception e)
        {
            // Any exception only logs its message, and labels already set before the failure keep
            // their new values.
            Utility.Console.Log(e.Message);
        }
    }

    private float getdefaultOthersModifier(int world_premium_participants, bool is_premiumPlayer, int bonus_per_player, int max_bonus)
    {
        // Example: 3 premium participants at 10 each give 30. A non-premium player is capped by
        // max_bonus, say 20, giving 1.2, while a premium player gets 1.3. Zero participants gives
        // 1.
        int totalWorldBonus = bonus_per_player * world_premium_participants;
        if (!is_premiumPlayer)
            totalWorldBonus = Math.Min(totalWorldBonus, max_bonus);
        return 1f + totalWorldBonus * 0.01f;
    }



    private void playOpenUIShieldLoopAudio()
    {
        EventManager.Instance.PostEvent("Player_UIShield_State04_Loop", EventAction.PlaySound);
    }

    private void stopClosingAnimationAudio()
    {
    }

    private void playCloseUIShieldEndedAudio()
    {
        EventManager.Instance.PostEvent("Player_UIShield_Reset", EventAction.PlaySound);
    }
}
