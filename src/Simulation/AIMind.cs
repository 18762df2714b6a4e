/*
 * Runs the per-frame thinking of a computer-controlled vehicle. Start builds a path follower, a
 * kinematic visibility controller, a target tracker and a shooting behaviour from the agent data
 * and body set beforehand. The mind also stays registered with the level simulation until it is
 * destroyed. Each frame with elapsed time, the tracker decides whether the vehicle steers at the
 * target and fires in bursts. The path follower then updates, and its steering is fed into the
 * body.
 */
using Svelto.DataStructures;
using Svelto.Factories;
using UnityEngine;
using Svelto.IoC;

namespace Simulation
{
    public sealed class AIMind : MonoBehaviour
    {
        [Inject] internal LevelSimulation Registry { private get; set; }
        [Inject] internal IMonoBehaviourFactory MonoFactory { private get; set; }
        [Inject] internal TargetTransformRegistry PhysicsQuery { private get; set; }
        [Inject] internal TargetAssignments WorldQuery { private get; set; }
        [Inject] internal TargetIndexTable VisibilityService { private get; set; }

        public float maxSpeed { get; set; }
        public float maxTurningSpeed { get; set; }
        public bool largeMachine { get; set; }
        public float totalLifeTime { get; set; }
        public float respawnAfterStuck { get; set; }
        public float respawnDistance { get; set; }

        /// <summary>
        /// Reading returns the follower's current node. Writing only stores a node that DoThinking
        /// hands to the follower once the follower has none, so a written value is not read back
        /// until then.
        /// </summary>
        public PathNode nextPathNode
        {
            get
            {
                if (_vehicleController != null)
                    return _vehicleController.CurrentNode();
                else
                    return null;
            }
            set { _pathNode = value; }
        }

        private MachineSettings _data;

        internal void SetAgentData(MachineSettings data)
        {
            _data = data;
        }

        internal MachineSettings GetAgentData()
        {
            return _data;
        }

        public UnityEngine.Transform T { get; private set; }

        private void SetTransform(UnityEngine.Transform transform)
        {
            T = transform;
        }

        private AIAgentBody _aiAssetsContainer;
        public int aiIndex { get; set; }

        internal AIAgentBody GetAgentBody()
        {
            return _aiAssetsContainer;
        }

        private void SetAiAssetsContainer(AIAgentBody container)
        {
            _aiAssetsContainer = container;
        }

        public bool isPaused
        {
            // False until Start has created the kinematic controller.
            get { return _kinematicAIController != null && _kinematicAIController.isPaused; }
        }

        private PathNode _pathNode;
        private PathFollower _vehicleController;
        private KinematicAIController _kinematicAIController;
        private TargetTracker sightCone;
        private float timer;
        private ShootingBehaviour shootingBehaviour;
        private AIWeaponRaycast _aiWeaponRaycast;

        private void Awake()
        {
            SetTransform(transform);
            _aiWeaponRaycast = gameObject.AddComponent<AIWeaponRaycast>();
        }

        /// <summary>
        /// Must run before Start, which passes this body to the path follower and takes the
        /// shooter's input wrapper from it.
        /// </summary>
        internal void CreateAgentBody(CubeData aiData, FasterList<Transform> aiWeaponBarrels)
        {
            SetAiAssetsContainer(new AIAgentBody(gameObject, aiData, aiWeaponBarrels, maxSpeed, maxTurningSpeed));
        }

        private bool bPlayerFound;

        public bool IsPlayerFound()
        {
            return bPlayerFound;
        }

        /// <summary>
        /// Relies on SetAgentData and CreateAgentBody having been called: the tracker and the aim
        /// spread read the agent data.
        /// </summary>
        private void Start()
        {
            Registry.AddAI(this);

            _vehicleController = new PathFollower(T, maxSpeed, GetAgentBody());

            // The factory calls the callback to add the component to this object; it must exist
            // before the kinematic controller takes it in Initialize.
            var toggleKinematicForVisibility = MonoFactory.Build<ToggleKinematicForVisibility>(AddToggleKinematicForVisibilityComponent);
            toggleKinematicForVisibility.InitialiseKinematicVisibility(new ToggleKinematicInfo());

            _kinematicAIController = gameObject.AddComponent<KinematicAIController>();
            _kinematicAIController.Initialize(toggleKinematicForVisibility, _vehicleController, new KinematicAIInfo());

            sightCone = new TargetTracker(T, PhysicsQuery, WorldQuery, VisibilityService, GetAgentData());
            shootingBehaviour = new ShootingBehaviour(T, GetAgentBody().GetInputWrapper(), _aiWeaponRaycast, GetAgentData().aimInaccuracy);
        }

        private void Update()
        {
            var dt = Time.deltaTime;
            // Skips thinking on frames with zero elapsed time, such as when the time scale is
            // zero.
            if (dt > 0)
                DoThinking(dt);
        }

        private void DoThinking(float dt)
        {
            // Applies a node written through nextPathNode only while the follower has no current
            // node.
            if (_vehicleController.CurrentNode() == null && _pathNode != null)
            {
                _vehicleController.SetCurrentNode(_pathNode);
            }
            var playerIsFound = sightCone.IsTargetInSight();

            // Clears the fire input every frame, so firing lasts only on frames where ShootAt runs
            // below.
            shootingBehaviour.Tick(dt);

            if (playerIsFound)
            {
                _vehicleController.SetDestination(sightCone.GetTargetPosition());
                // The arrival radius is taken from the agent's aiChaseSpeed setting.
                _vehicleController.SetArrivalRadius(GetAgentData().aiChaseSpeed);
                bPlayerFound = true;
                // The timer only advances while the target is in sight, so shots fall in the first
                // 3 of every 10 seconds of sighting: 12.5 gives 2.5 and fires, 14 gives 4 and
                // holds.
                timer += dt;
                if (timer%10 <= 3)
                {
                    shootingBehaviour.ShootAt(sightCone.GetTargetPosition());
                }
            }
            else
            {
                bPlayerFound = false;
            }

            // Updated after any new destination is set and before its steering is applied to the
            // body.
            _vehicleController.Update(dt);
            
            GetAgentBody().Move(_vehicleController.steering);
            GetAgentBody().Tick(dt);
        }

        private void OnDestroy()
        {
            Registry.RemoveAI(this);
        }

        private ToggleKinematicForVisibility AddToggleKinematicForVisibilityComponent()
        {
            return gameObject.AddComponent<ToggleKinematicForVisibility>();
        }
    }
}
