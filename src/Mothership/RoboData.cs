/*
 * What a battle or a practice run needs to know of the robot the player takes: the garage slot
 * it stands in, its name, the player's level, the robot's tier (as the cube counter reports it)
 * and its ranking. An action handed to RunWhenReady runs once the garage is ready.
 */
using System;
using Svelto.IoC;

namespace Mothership
{
    internal sealed class RoboData : ComponentBase2
    {
        uint _tier;
        uint _level;

        [Inject]
        internal GarageController Garage { private get; set; }

        [Inject]
        internal ICubeCountTracker CubeCounter { private get; set; }

        [Inject]
        internal IPlayerLevel PlayerLevel { private get; set; }

        public Action RunWhenReady
        {
            set { Garage.WhenGarageReady(value); }
        }

        public void OnDependenciesInjected()
        {
            CubeCounter.AddCountListener(delegate(uint tier) { _tier = tier; });
            PlayerLevel.OnPlayerLevelChanged(delegate(uint level) { _level = level; });
        }

        public uint GetCurrentGarageSlot()
        {
            return Garage.CurrentGarageSlot;
        }

        public void GetLastRobotName(out string robotName)
        {
            robotName = Garage.GetCurrentRobotName();
        }

        public void GetLevel(out uint level)
        {
            level = _level;
        }

        public void GetTier(out uint tier)
        {
            tier = _tier;
        }

        public void GetRank(out float rank)
        {
            rank = Garage.GetCurrentCubeSlotRobotRanking();
        }
    }
}
