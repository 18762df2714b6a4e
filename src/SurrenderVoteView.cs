/*
 * The surrender vote on the HUD: shown with a slot for each player when a vote starts, the votes
 * cast so far, the time left to vote, and whether the local player voted or started the vote. It
 * hands itself to the SurrenderVoteController that drives it.
 */
using Svelto.DataStructures;
using Svelto.IoC;
using UnityEngine;

public sealed class SurrenderVoteView : MonoBehaviour, ComponentBase2
{
    public UILabel timerLabel;
    public UILabel votesLabel;
    public GameObject voteButtons;

    [Inject]
    internal SurrenderVoteController Controller { private get; set; }

    public bool isShown { get; private set; }

    public int playerCount { get; private set; }

    public int votesFor { get; private set; }

    public int votesAgainst { get; private set; }

    public bool hasVoted { get; private set; }

    public double timeLeft { get; private set; }

    public void OnDependenciesInjected()
    {
        Controller.BindVoteView(this);
    }

    void OnDestroy()
    {
        if (Controller != null)
        {
            Controller.UnbindVoteView(this);
        }
    }

    internal void Show(int players)
    {
        isShown = true;
        playerCount = players;
        votesFor = 0;
        votesAgainst = 0;
        hasVoted = false;
        gameObject.SetActive(true);
        ShowButtons(true);
    }

    internal void Hide()
    {
        isShown = false;
        gameObject.SetActive(false);
    }

    internal void ShowTimer()
    {
        if (timerLabel != null)
        {
            timerLabel.gameObject.SetActive(true);
        }
    }

    internal void UpdateTimer(double seconds)
    {
        timeLeft = seconds;
        if (timerLabel != null)
        {
            timerLabel.text = Mathf.CeilToInt((float)seconds).ToString();
        }
    }

    internal void UpdateVotes(FasterList<bool> votes, int players)
    {
        votesFor = 0;
        votesAgainst = 0;
        for (int i = 0; i < votes.Count; i++)
        {
            if (votes[i])
            {
                votesFor++;
            }
            else
            {
                votesAgainst++;
            }
        }
        if (votesLabel != null)
        {
            votesLabel.text = votesFor + "/" + playerCount;
        }
    }

    internal void PlayerVoted()
    {
        hasVoted = true;
        ShowButtons(false);
    }

    internal void PlayerInitiatedVote()
    {
        PlayerVoted();
    }

    void ShowButtons(bool show)
    {
        if (voteButtons != null)
        {
            voteButtons.SetActive(show);
        }
    }
}
