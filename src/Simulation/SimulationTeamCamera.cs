/*
 * Keeps the spectator camera on the machine given by SetInitialTarget until that machine has
 * counted as in view for timeToViewKiller seconds, then lets mouse releases cycle through eligible
 * player machines. Start and SetInitialTarget aim _TrackingCube at the initial target. Update runs
 * the dwell timer until autoCyclingSpectatorTarget turns on, and from then on HandleCharacterInput
 * does the cycling. Every change of target goes through SelectFocusMachineByStepsAway, which walks
 * the registry's player id list from focusListIndex, and SetFocusMachineByIndex, which turns an id
 * into a transform.
 */
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

namespace Simulation
{
    public sealed class SimulationTeamCamera : SimulationCamera, ComponentBase2
    {
        [Inject]
        internal TargetTransformRegistry TransformLocator { private get; set; }

        [Inject]
        internal ITargetRegistry VisibilityChecker { private get; set; }

        [Inject]
        internal TargetAssignments EligibilityRule { private get; set; }

        [Inject]
        internal TargetIndexTable IdResolver { private get; set; }

        [Inject]
        internal CameraProbe KillerState { private get; set; }

        [Inject]
        internal ButtonService ChangeNotifier { private get; set; }

        [Inject]
        internal EventBus InputSource { private get; set; }

        [Inject]
        internal CubePowerTable ViewConfig { private get; set; }

        /// <summary>
        /// Holds the id of the focused machine; AutoSelectFocus sets it to -1 before stepping.
        /// </summary>
        private int machineWithCurrentFocus;
        /// <summary>
        /// Position in the id list from GetIds; stepping always starts from here.
        /// </summary>
        private int focusListIndex;
        private int initialTargetId;

        /// <summary>
        /// Seconds the initial target must count as in view before auto-cycling starts.
        /// </summary>
        public float timeToViewKiller = 1.0f;
        /// <summary>
        /// Radius in viewport units around the screen centre; it is compared squared.
        /// </summary>
        public float viewSpaceTargetTolerance = 0.1f;

        /// <summary>
        /// Grows only while the target is in view and is never reduced when it leaves; only
        /// SetInitialTarget resets it.
        /// </summary>
        float timeLookingAtKiller = 0.0f;
        bool autoCyclingSpectatorTarget = false;

        /// <summary>
        /// Track the press state so that a step happens once on release, not on every frame the
        /// button is held.
        /// </summary>
        bool cyclingLeftMouseDown = false, cyclingRightMouseDown = false;

        /// <summary>
        /// Off until the local player's machine is destroyed: from then it looks at the wreck and
        /// cycles through the team until the machine is placed again.
        /// </summary>
        public void OnDependenciesInjected()
        {
            ChangeNotifier.AddPlayerDestroyedListener(playerId => { if (EligibilityRule.IsPlayerSlot(playerId)) { enabled = true; SetInitialTarget(playerId); } });
            InputSource.AddItemListener(info => { if (EligibilityRule.IsPlayerSlot(info.playerId)) enabled = false; });
        }

        protected override void Start()
        {
            base.Start();

            SetFocusMachineByIndex(initialTargetId);
            // A completed spawn whose index equals the focused value moves focus one eligible
            // machine forward.
            ChangeNotifier.ObserveSpawnRequestComplete(spawnPointIndex =>
            {
                if (spawnPointIndex == machineWithCurrentFocus)
                {
                    SelectFocusMachineByStepsAway(1);
                }
            });
        }

        protected override void Update()
        {
            base.Update();

            // Once auto-cycling is on, the dwell check stops running until SetInitialTarget turns
            // it off again.
            if (!autoCyclingSpectatorTarget)
            {
                CheckForSpectatorToVictimLookAt();
            }
        }

        public override void HandleCharacterInput( InputCharacterData input )
        {
            base.HandleCharacterInput( input );
            if( autoCyclingSpectatorTarget )
            {
                //cycle machines with left/right
                CycleTargetByMouse( input );
            }
        }

        /// <summary>
        /// Restarts the dwell phase: the timer goes back to zero and mouse cycling stops until the
        /// target has been viewed again.
        /// </summary>
        internal void SetInitialTarget( int machineId )
        {
            initialTargetId = machineId;
            autoCyclingSpectatorTarget = false;
            timeLookingAtKiller = 0.0f;
            SetFocusMachineByIndex( initialTargetId );
        }

        private void CycleTargetByMouse( InputCharacterData input )
        {
            int step = 0;
            if( input.data[6] > 0.0f )
            {
                cyclingLeftMouseDown = true;
            }
            else
            {
                // A step is taken on the frame the value drops back to zero after being positive.
                // Left adds one and right subtracts one, so releasing both on the same frame
                // cancels to no change.
                if( cyclingLeftMouseDown )
                {
                    step++;
                }
                cyclingLeftMouseDown = false;
            }

            if( input.data[7] > 0.0f )
            {
                cyclingRightMouseDown = true;
            }
            else
            {
                if( cyclingRightMouseDown )
                {
                    step--;
                }
                cyclingRightMouseDown = false;
            }

            if( step != 0 )
            {
                SelectFocusMachineByStepsAway( step );
            }
        }

        bool IsMachineInView()
        {
            // While the registry reports the initial target alive, it counts as in view without
            // any screen test.
            if( VisibilityChecker.IsAlive( TargetType.Player, initialTargetId ) )
            {
                return true;
            }

            // With no tracking transform held, it tries to resolve the initial target again before
            // measuring.
            if( _TrackingCube == null )
            {
                 SetFocusMachineByIndex( initialTargetId);
             }

             return IsDesiredMachineInView();
        }

        bool IsDesiredMachineInView()
        {
            Vector3 targetViewPos = Camera.main.WorldToViewportPoint( cameraPivotPoint );
            targetViewPos.z = 0;
            Vector3 centerOfView = new Vector3(0.5f, 0.5f, 0 );
            // Example: with tolerance 0.1 the limit is 0.01, and a pivot at viewport (0.55, 0.5)
            // gives 0.0025, so it counts as in view.
            return ( (centerOfView - targetViewPos).sqrMagnitude < ( viewSpaceTargetTolerance * viewSpaceTargetTolerance ) );
        }

        /// <summary>
        /// Checks if the victim is in the camera's view and if so, we check if they've been in view long enough to transition to autocycle target
        /// </summary>
        void CheckForSpectatorToVictimLookAt()
        {
            bool isMachineInView = IsMachineInView();

            if( isMachineInView )
            {
                timeLookingAtKiller += Time.deltaTime;
                // With the default of 1.0 and a 0.02 s frame time, this fires after 50 in-view
                // frames.
                if( timeLookingAtKiller >= timeToViewKiller )
                {
                    autoCyclingSpectatorTarget = true;
                    AutoSelectFocus();
                }
            }
        }

        void AutoSelectFocus()
        {
            //select first new machine
            machineWithCurrentFocus = -1;
            // Starts one position after the current focusListIndex in the list.
            SelectFocusMachineByStepsAway( 1 );
        }

        void SelectFocusMachineByStepsAway( int step )
        {
            // An empty list skips the loop, so focus and the camera stay unchanged.
            IList<int> machineIds = VisibilityChecker.GetIds(TargetType.Player);
            bool foundMachine = false;

            //cycle through all machines till we find an eligible one
            for( int i=0; i<machineIds.Count; i++)
            {
                // Tries step, 2·step, and so on, wrapping around. Example: index 2, step -1 and 5
                // ids try 1, 0, 4, 3, 2. Adding Count keeps the value non-negative when step·(i+1)
                // is no lower than -Count.
                int tempFocusListIndex = (focusListIndex + step * (i+1) + machineIds.Count) % machineIds.Count;
                int tempFocus = machineIds[tempFocusListIndex];

                // Only machines that pass IsSameSlotAsPlayer can take focus; if none pass, all
                // state stays as it was.
                if( EligibilityRule.IsSameSlotAsPlayer(TargetType.Player, tempFocus))
                {
                    focusListIndex = tempFocusListIndex;
                    machineWithCurrentFocus = tempFocus;
                    foundMachine = true;
                    break;
                }
            }

            //update camera target if we found an eligible machine
            if( foundMachine )
            {
                SetFocusMachineByIndex( machineWithCurrentFocus );
            }
        }

        void SetFocusMachineByIndex( int machinePhotonId )
        {
            int machineIndex = IdResolver.GetExtra(TargetType.Player, machinePhotonId);
            Transform host = TransformLocator.Get(TargetType.Player, machineIndex);
            // If the id does not resolve to a transform, the previous tracking target is kept.
            if (host != null)
            {
                _TrackingCube = host;
            }
        }
    }
}
