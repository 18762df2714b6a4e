/*
 * Runs the local side of a surrender vote. It reads two input elements to cast a yes or no vote
 * once, sends the vote through SurrenderVoteCommand, and keeps SurrenderVoteView in step with the
 * round timer's callbacks. Seven handlers are attached to the timer on injection and detached on
 * framework destruction. The timer's isReady flag prevents voting twice, expiry casts a no vote if
 * none was made, and each tick forwards the frame time to the timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Simulation;
using Fabric;
using Svelto.DataStructures;

using Svelto.Ticker;
using Svelto.Context;

internal sealed class SurrenderVoteController : ComponentBase2, IAuthorityComponent, IInputComponent, IWaitForFrameworkDestruction, ITickable {
    SurrenderVoteView voteView;
    int voteCount;
    [Svelto.IoC.Inject]
    internal TargetAssignments targetAssignments { private get; set; }
    [Svelto.IoC.Inject]
    internal RoundTimer roundTimer { private get; set; }
    [Svelto.IoC.Inject]
    internal ICommandFactory commandFactory { private get; set; }
    public void OnDependenciesInjected() {
        // Handler names do not match the registrations they use: OnVoteStarted is the tick handler
        // and OnVoteEnded the start handler, for example, so check the registration when tracing
        // behaviour.
        roundTimer.AddProgressHandler(OnVotesUpdated);
        roundTimer.AddTickHandler(OnVoteStarted);
        roundTimer.AddStartHandler(OnVoteEnded);
        roundTimer.AddResumeHandler(OnPlayerVoted);
        roundTimer.AddCompleteHandler(OnPlayerInitiatedVote);
        roundTimer.AddTimeCallback(OnTimerExpired);
        roundTimer.AddTimeDoubleCallback(OnTimerUpdated);
    }
    public void OnFrameworkDestroyed() {
        roundTimer.RemoveProgressHandler(OnVotesUpdated);
        roundTimer.RemoveTickHandler(OnVoteStarted);
        roundTimer.RemoveStartHandler(OnVoteEnded);
        roundTimer.RemoveResumeHandler(OnPlayerVoted);
        roundTimer.RemoveCompleteHandler(OnPlayerInitiatedVote);
        roundTimer.RemoveTimeCallback(OnTimerExpired);
        roundTimer.RemoveTimeDoubleCallback(OnTimerUpdated);
    }

    public void HandleCharacterInput(InputCharacterData input) {
        // Input element 19 casts a surrender vote and element 20 a vote against. Setting isReady
        // before casting stops further input from voting again.
        if (roundTimer.isReady == false) {
            if (input.data[19] > 0.0f) {
                voteCount++;
                roundTimer.isReady = true;
                CastVote(true);
            } else if (input.data[20] > 0.0f) {
                voteCount++;
                roundTimer.isReady = true;
                CastVote(false);
            }
        }
    }
    public void BindVoteView(SurrenderVoteView view) {
        voteView = view;
    }
    public void UnbindVoteView(SurrenderVoteView view) {
        voteView = null;
    }
    public void Tick(float deltaTime) {
        roundTimer.SetDelayedSpeed(deltaTime);
    }
    void CastVote(bool surrender) {
        // Sends the vote, resumes the round timer and marks the player as voted in the view.
        var command = commandFactory.Build<SurrenderVoteCommand>(surrender);
        command.Execute();
        roundTimer.Resume();
        OnPlayerVoted();
    }
    void OnVotesUpdated(FasterList<bool> votes, int numPlayers) {
        voteView.UpdateVotes(votes, numPlayers);
        // The event posted depends on whether the last vote in the list is true.
        if (votes[votes.Count-1]) {
            EventManager.Instance.PostEvent(StringResolver.ResolveString(85242559));
        }
        else {
            EventManager.Instance.PostEvent(StringResolver.ResolveString(85242535));
        }
    }
    void OnTimerUpdated(double timeLeft) {
        // The countdown display updates only while the local player has not voted.
        if(!roundTimer.CheckReady()) {
            voteView.UpdateTimer(timeLeft);
        }
    }
    void OnTimerExpired() {
        // If the timer expires before the player votes, a vote against surrender is cast on the
        // player's behalf.
        if (!roundTimer.CheckReady()) {
            CastVote(false);
        }
    }
    void OnVoteStarted(int numPlayers) {
        voteView.ShowTimer();
        voteView.Show(numPlayers);
        EventManager.Instance.PostEvent(StringResolver.ResolveString(85241166));
    }
    void OnVoteEnded() {
        // Hiding is delayed by two seconds in a coroutine, after which an event is posted and the
        // view is hidden.
        TaskRunner.Instance.Run(HideAfterDelay(), true);
    }
    IEnumerator HideAfterDelay() {
        yield return new WaitForSeconds(2f);
        EventManager.Instance.PostEvent(StringResolver.ResolveString(85242514));
        voteView.Hide();
    }
    void OnPlayerVoted() {
        voteView.PlayerVoted();
    }
    void OnPlayerInitiatedVote() {
        voteView.PlayerInitiatedVote();
    }
}
