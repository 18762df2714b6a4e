/*
 * Plays an audio event when a PairChangedEvent arrives for a player that passes
 * IsSameSlotAsPlayer, but only while the game state holder reports no result. The listener is
 * registered in OnDependenciesInjected, so it relies on all injected properties being set before
 * then.
 */
using UnityEngine;

internal sealed class PlayerHitSoundHandler : ComponentBase2
{
    [Svelto.IoC.Inject]
    internal EventBus AudioEvents { private get; set; }

    [Svelto.IoC.Inject]
    public GameStateHolder SoundSettings { private get; set; }

    [Svelto.IoC.Inject]
    public TargetAssignments PlayerTeams { private get; set; }

    [Svelto.IoC.Inject]
    public ICommandFactory CommandFactory { private get; set; }

    public void OnDependenciesInjected()
    {
        AudioEvents.AddRecordListener(delegate (PairChangedEvent sender)
        {
            if (!SoundSettings.HasResult())
            {
                bool friendlyFireEnabled = PlayerTeams.IsSameSlotAsPlayer(TargetType.Player, sender.PlayerId);
                if (friendlyFireEnabled)
                {
                    CommandFactory.Build<AudioEventCommand>().Inject(AudioFabricEvent.StringEvents[57]).Execute();
                }
            }
        }
        );
    }
}
