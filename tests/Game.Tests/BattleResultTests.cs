/*
 * A multiplayer battle's kill bonus and result, through its scene as the host enters
 * it once the mothership has put the player's saved robot in the match: the player's machine, once
 * built, asks the game server for its kill bonus, which the HUD's bonus line counts; the victory
 * or the defeat the end of the battle builds shows and plays its clip before the scoreboard opens.
 */
using System;
using GameServers;
using NetworkEvents;
using Svelto.IoC;
using UnityEngine;
using Xunit;

public class BattleResultTests : IDisposable
{
    public void Dispose()
    {
        BattleTests.LeaveBattle();
    }

    /* With an enemy in the match, the player's machine alone asks the game server for the
       kill bonus, and the bonus line shows one kill bonus. */
    [Fact]
    public void ThePlayersBuiltMachineAsksTheGameServerForItsKillBonus()
    {
        AwarenessAndBonusTests.BattleWithEnemy();

        Assert.Single(GameServer.Received.FindAll(sent => sent == NetworkEvent.KillBonusRequest));
        Assert.Equal(ModifierType.KillBonus + " 1", BattleTests.View<Simulation.BonusHudView>().bonusLabel.text);
    }

    /* The game server ends the battle, won then lost: the victory (or defeat) shows and its
       clip plays for its length; the scoreboard opens only once it is over. */
    [Fact]
    public void TheVictoryOrDefeatShowsAndPlaysBeforeTheScoreboard()
    {
        foreach (bool won in new[] { true, false })
        {
            BattleTests.StartWithRobot();
            int machine;
            GuiScreenController screens = BattleTests.JoinBattle(GameModeType.Normal, out machine).Build<GuiScreenController>();
            GameServer.EndBattle(won);
            EngineHost.RunFrames(2);
            float ended = Time.time;

            Animation result = GameObject.Find(StringResolver.ResolveString(won ? 85245940 : 85245895) + "(Clone)").GetComponent<Animation>();
            Assert.True(result.isPlaying);
            Assert.NotEqual(GuiScreens.BattleStatsScreen, screens.GetCurrentScreen());
            ProgressionTests.RunUntil(() => screens.GetCurrentScreen() == GuiScreens.BattleStatsScreen);
            Assert.True(Time.time - ended > 2.9f);
            BattleTests.LeaveBattle();
        }
    }
}
