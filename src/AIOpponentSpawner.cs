/*
 * The AI opponents of the practice battle. Made with the battle's composition root, before the
 * robots of the match are built, it puts in the match a copy of the local robot (when the match
 * has one) for each AI opponent, so that the machine store builds their machines as it builds
 * another player's. Once the local player has been taken in, each opponent is handed to an AI
 * mind that drives it along the level's paths and fights the player (its weapons aim by the
 * mind's aim, not another player's, and know the mind once they learn their owner), then is
 * registered on the other team and spawned at that team's spawn points as the local machine is.
 * The machine is switched on before the mind is added, so the mind's body finds its rigidbody and
 * colliders, and the mind's raycast is the one registered for the machine.
 */
using System.Collections.Generic;
using Simulation;
using Svelto.IoC;
using UnityEngine;

internal sealed class AIOpponentSpawner : RemoteMachineSpawner, ComponentBase2
{
    const int OpponentCount = 2;
    const int OpponentTeam = 1;
    const float MaxSpeed = 20f;
    const float MaxTurningSpeed = 90f;

    readonly List<string> _opponents = new List<string>();

    [Inject]
    internal MachineStore Machines { private get; set; }

    [Inject]
    internal PickupEngine Spawner { private get; set; }

    [Inject]
    internal SpawnPointProvider SpawnPoints { private get; set; }

    [Inject]
    internal LevelSimulation Level { private get; set; }

    public void OnDependenciesInjected()
    {
        List<RobotSaveData> robots = GameTime.GetRobots();
        for (int i = 1; i <= OpponentCount && robots.Count > 0; i++)
        {
            RobotSaveData opponent = new RobotSaveData(robots[0].Name + i, robots[0]);
            robots.Add(opponent);
            _opponents.Add(opponent.GetDisplayName());
        }
    }

    /// <summary>
    /// The opponents take the player ids after the local player's (0).
    /// </summary>
    public void SpawnOpponents()
    {
        IList<PathController> paths = Level.GetPaths();
        for (int i = 0; i < _opponents.Count; i++)
        {
            int playerId = i + 1;
            string playerName = _opponents[i];
            WeaponTargetingData machine = Machines.GetByName(playerName);
            Object.Destroy(machine.raycaster);
            machine.weaponObject.SetActive(true);
            AIMind mind = GameObjectBuilder.Build<AIMind>(() => machine.weaponObject.AddComponent<AIMind>());
            machine.raycaster = mind.GetComponent<AIWeaponRaycast>();
            mind.aiIndex = playerId;
            mind.maxSpeed = MaxSpeed;
            mind.maxTurningSpeed = MaxTurningSpeed;
            mind.SetAgentData(new MachineSettings());
            mind.CreateAgentBody(machine.candidateTargets[0], machine.muzzleTransforms);
            if (paths.Count > 0)
            {
                mind.nextPathNode = paths[i % paths.Count].StartingNode;
            }

            RegisterRemoteMachine(playerId, OpponentTeam, machine, null, playerName, 0);
            ReplicationSender.RaiseStatusChanged(new CubeViewInfo(playerId, playerName, OpponentTeam, false, machine));
            Transform point = SpawnPoints.GetSpawningPoint(OpponentTeam, false).transform;
            Spawner.StartSpawn(new MachineTransformMessage(point.position, point.rotation, playerId));
        }
    }
}
