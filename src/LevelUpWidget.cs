/*
 * Shows a level-up banner whenever the player's level changes after loading. It subscribes on
 * injection, plays the level-up clip and sound, waits for the clips still playing plus
 * RemainOpenTime, plays the close clip if there is one, then resets and hides the animated object.
 * A level-up that arrives while the banner is showing updates the number and restarts the wait.
 */
using Fabric;
using System.Collections;
using UnityEngine;

public sealed class LevelUpWidget : MonoBehaviour, ComponentBase2
{
    public UILabel levelLabel;
    public string levelUpAnimName = "LevelUp";
    public string closeAnimName = "LevelUpOut";
    public float RemainOpenTime = 1f;
    /// <summary>
    /// True from the start of the level-up clip until ReEnableAnimation finishes hiding the banner.
    /// </summary>
    private bool animatorStarted;
    private Animation anim;

    private IPlayerLevel _playerLevel;

    [Svelto.IoC.Inject]
    public IPlayerLevel playerLevel
    {
        private get { return _playerLevel; }
        set { _playerLevel = value; }
    }

    public void OnDependenciesInjected()
    {
        // Unregistering before registering stops repeated injection from adding the same handler
        // twice.
        playerLevel.UnregisterOnPlayerLevelChangedAfterLoading(OnPlayerLevelUp);

        anim = gameObject.GetComponentInChildren<Animation>();
        if (anim.GetClip(levelUpAnimName) == null)
        {
            // Blank clip names mark missing clips, so later checks skip playing them.
            levelUpAnimName = string.Empty;
        }

        if (anim.GetClip(closeAnimName) == null)
        {
            closeAnimName = string.Empty;
        }

        playerLevel.OnPlayerLevelChangedAfterLoading(OnPlayerLevelUp);
        // The animated child starts hidden until a level-up arrives.
        anim.gameObject.SetActive(false);
    }

    void OnDisable()
    {
        // After this, the widget no longer receives level changes.
        playerLevel.UnregisterOnPlayerLevelChangedAfterLoading(OnPlayerLevelUp);
        StopAllCoroutines();
    }

    void OnPlayerLevelUp(uint newLevel)
    {
            playLevelUpAnimation((int)newLevel);
    }

    private void playLevelUpAnimation(int newLevel)
    {
        // The number is updated even when the banner is already showing or no level-up clip
        // exists.
        levelLabel.text = newLevel.ToString();
        if (!animatorStarted)
        {
            // Without a level-up clip, nothing is shown.
            if (string.IsNullOrEmpty(levelUpAnimName))
                return;

            animatorStarted = true;
            anim.gameObject.SetActive(true);
            anim.Rewind();
            anim.Play(levelUpAnimName);
            
            EventManager.Instance.PostEvent("Player_LevelUp_Enter", (EventAction)11, "Level Rank Up Particles", null);
            EventManager.Instance.PostEvent("Player_LevelUp_Enter", EventAction.PlaySound);
        }
        else
            StopAllCoroutines();

        StartCoroutine(ReEnableAnimation());
    }

    private IEnumerator ReEnableAnimation()
    {
        foreach(AnimationState state in anim)
        {
            if (!anim.IsPlaying(state.name))
                continue;

            // Waits for the unplayed part of each running clip: normalizedTime 0.4 on a 2-second
            // clip gives a 1.2-second wait.
            var timeFactor = Mathf.Clamp01(1f - Mathf.Abs(state.normalizedTime));
            yield return new WaitForSeconds(timeFactor * state.length);
        }
        yield return new WaitForSeconds(RemainOpenTime);
        if (!string.IsNullOrEmpty(closeAnimName))
        {
            anim.Play(closeAnimName);
            yield return new WaitForSeconds(anim[closeAnimName].length);
        }
        foreach (AnimationState state in anim)
        {
            if (!anim.IsPlaying(state.name))
            {
                // Clips that have stopped are rewound, so the next level-up starts them from the
                // beginning.
                anim[state.name].normalizedTime = 0f;
            }
        }
        anim.gameObject.SetActive(false);
        animatorStarted = false;
    }
}
