/*
 * Moves a kinematic AI body along a path by writing its rigidbody position and rotation on each
 * fixed step, not by applying forces. Initialize must be called first to supply the path follower,
 * the toggle whose pause flag gates the work, and the speed scale.
 */
namespace Simulation
{
	using UnityEngine;

	public sealed class KinematicAIController : MonoBehaviour
	{
		// Public properties.
		public bool isPaused
		{
			get { return _toggleKinematicForVisibility.isPaused; }
		}

		private float _speedScale;

		private Transform _transform;
		private Rigidbody _rigidbody;
		private PathFollower _pathFollower;
		private ToggleKinematicForVisibility _toggleKinematicForVisibility;

		private int _frameCounter;
		private static int _instCount;

		private void Awake()
		{
			// Cache components for better performance.
			_transform = transform;
			_rigidbody = rigidbody;

			_frameCounter = _instCount;
			_instCount++;
		}

		internal void Initialize(ToggleKinematicForVisibility toggle, PathFollower follower, KinematicAIInfo info)
		{
			_speedScale = info.speedScale;
			_pathFollower = follower;
			_toggleKinematicForVisibility = toggle;
		}

		private void FixedUpdate()
		{
			if (_frameCounter >= 1)
			{
				if (isPaused)
				{
					doFixedUpdateWork();
				}

				_frameCounter = 0;
			};

			_frameCounter++;
		}

		private void doFixedUpdateWork() 
		{
			if (_pathFollower.UpdateNode())
			{
				Vector3 difference = (_pathFollower.CurrentNode().position - _transform.position);
				// This is the step length per fixed step, capped at the node's destination radius
				// so one step cannot pass the node. For example, a target speed of 20, a scale of
				// 0.25 and a 0.02 s step give 0.1 units.
				float scaleSpeed = Mathf.Min(_pathFollower.TargetSpeed() * _speedScale * Time.fixedDeltaTime * 1.0f, _pathFollower.CurrentNode().DestinationRadius);
				Vector3 velocity = _transform.position + (difference.normalized * scaleSpeed);

				if (Terrain.activeTerrain != null)
				{
					// The height follows the terrain plus the hover height, and without an active
					// terrain the body is not moved.
					velocity.y = Terrain.activeTerrain.SampleHeight(velocity) + _pathFollower.hoverHeight;

					if (_rigidbody != null)
					{
						_rigidbody.position = velocity;
						_rigidbody.rotation = Quaternion.LookRotation(difference);
					}
				}
			}
		}
	}
}
