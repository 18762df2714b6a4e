/*
 * The way out of a battle. Leaving, on purpose or through a lost connection, tells the game
 * server that the local player exits the battle world; once the server has flushed the battle's
 * bonuses the battle's time is recorded and the mothership is loaded again.
 */
using Svelto.IoC;
using UnityEngine;

internal class BattleExitController
{
    [Inject]
    internal ICommandFactory Commands { private get; set; }

    [Inject]
    internal INetworkEventHandler Network { private get; set; }

    [Inject]
    internal TargetAssignments Players { private get; set; }

    [Inject]
    internal DecayTimer GameClock { private get; set; }

    public void OnExitGame()
    {
        Network.Handle(NetworkEvents.NetworkEvent.OnClientExitWorld, new EnemySpottedEvent(Players.GetPlayerSlot()));
    }

    public void __n6b141b103055d9a5e1bc9696()
    {
        OnExitGame();
    }

    public void Run()
    {
        Commands.Build<GameStartCommand>().Execute();
    }

    public void PopulateTimeDatabase()
    {
        PlayerPrefs.SetFloat("BattleTime", GameClock.GetElapsed());
    }
}
