/*
 * Steers a body along a chain of path nodes while holding its speed near a target. Update takes
 * steering from collision avoidance when it triggers, otherwise from ComputeSteering;
 * RegulateSpeed may then cut or reverse the forward input before avoidance ticks. Steering is an
 * input vector, with z as forward input and x as sideways input toward the destination.
 * SetCurrentNode records the outgoing node's position as the start of the path segment and resets
 * the destination and arrival radius.
 */
using System.Collections.Generic;
using Simulation;
using UnityEngine;

internal sealed class PathFollower
{
	public float hoverHeight;
	private IPathFollowerBody _movement;
	private Transform _transform;
	private float _radius;
	private PathNode _currentNode;
	private Vector3 _previousNodePosition;
	private CollisionAvoidanceBehaviour _collisionAvoidance;
	private Vector3 _destination;
	private float _arrivalRadius;
	public Vector3 steering = Vector3.zero;
	public float lookAhead = 4f;
	private Vector3 _avoidance = Vector3.zero;
	private float _targetSpeed = 100f;
	/// <summary>
	/// Speed samples keyed by Time.time. RegulateSpeed drops samples whose age rounds above 3
	/// seconds.
	/// </summary>
	private Dictionary<float, float> _speedHistory = new Dictionary<float, float>();

	public PathFollower(Transform transform, float targetSpeed, IPathFollowerBody movement)
	{
		_movement = movement;
		_transform = transform;
		_radius = movement.GetRadius();
		hoverHeight = movement.GetExtents().y;
		_targetSpeed = targetSpeed;
		_collisionAvoidance = new CollisionAvoidanceBehaviour(transform, movement.GetRadius(), movement.GetExtents());
	}

	public PathNode CurrentNode()
	{
		return _currentNode;
	}

	public void SetCurrentNode(PathNode node)
	{
		// With no previous node, the segment starts at the body's current position.
		_previousNodePosition = _currentNode != null ? _currentNode.position : _transform.position;
		_currentNode = node;
		SetDestination(_currentNode != null ? _currentNode.position : _transform.position);
		// Falls back to an arrival radius of 1 when there is no node.
		SetArrivalRadius(_currentNode != null ? _currentNode.PathRadius : 1f);
	}

	private Vector3 GetDestination()
	{
		return _destination;
	}

	public void SetDestination(Vector3 destination)
	{
		_destination = destination;
	}

	private float GetArrivalRadius()
	{
		return _arrivalRadius;
	}

	public void SetArrivalRadius(float radius)
	{
		_arrivalRadius = radius;
	}

	public float TargetSpeed()
	{
		return _targetSpeed;
	}

	public void Update(float deltaTime)
	{
		// Avoidance fills both steering and _avoidance; path steering is used only when avoidance
		// declines.
		if (!_collisionAvoidance.DoWeAvoidCollision(out steering, out _avoidance))
		{
			steering = ComputeSteering();
		}
		RegulateSpeed();
		_collisionAvoidance.Tick(deltaTime);
	}

	public bool UpdateNode()
	{
		// When the transform is gone, the field is cleared directly, because SetCurrentNode reads
		// _transform.position.
		if (CurrentNode() == null || _transform == null)
		{
			if (_transform != null)
			{
				SetCurrentNode(null);
			}
			else
			{
				_currentNode = null;
			}
			return false;
		}
		// Squared comparison: with DestinationRadius 2, a distance of 1.5 gives 2.25 < 4, so the
		// follower advances to NextNode.
		if ((CurrentNode().position - _transform.position).sqrMagnitude < CurrentNode().DestinationRadius * CurrentNode().DestinationRadius)
		{
			SetCurrentNode(CurrentNode().NextNode);
		}
		return true;
	}

	private Vector3 ComputeSteering()
	{
		Vector3 input = Vector3.zero;
		if (UpdateNode())
		{
			Vector3 toDestination = GetDestination() - _transform.position;
			// Full forward input whenever a node exists; RegulateSpeed may reduce it afterwards.
			input.z = 1f;
			if (!IsOnPath())
			{
				// The dot product's sign picks the turn side. A right turn is skipped while
				// _avoidance.x exceeds 0.001, and a left turn while it is below -0.001.
				float side = Vector3.Dot(_transform.right, toDestination.normalized);
				if (side > 0f)
				{
					if (_avoidance.x <= 0.001f)
					{
						input.x = 1f;
					}
				}
				else if (_avoidance.x >= -0.001f)
				{
					input.x = -1f;
				}
			}
		}
		return input;
	}

	private bool IsOnPath()
	{
		// Probe point placed lookAhead plus the body radius ahead of the body.
		Vector3 aheadPoint = _transform.position + _transform.forward * (lookAhead + _radius);
		// Counts as on path when the vector returned by DistanceToSegment is shorter than the
		// arrival radius (compared squared).
		return GameObjectUtility.DistanceToSegment(GetDestination(), _previousNodePosition, aheadPoint).sqrMagnitude < GetArrivalRadius() * GetArrivalRadius();
	}

	private void RegulateSpeed()
	{
		float now = Time.time;
		float currentSpeed = _movement.GetSpeed();
		_speedHistory[now] = currentSpeed;
		List<float> expired = new List<float>();
		float[] sampleTimes = new float[] { 0f, -1f, -2f, -3f };
		float[] averages = new float[4];
		int[] counts = new int[4];
		foreach (float time in _speedHistory.Keys)
		{
			// Buckets samples by whole seconds ago; for example, now 10.0 and a sample at 8.6
			// gives 1.4, which goes into bucket 1.
			int second = Mathf.RoundToInt(now - time);
			if (second <= 3 && second >= 0)
			{
				averages[second] += _speedHistory[time];
				counts[second]++;
			}
			else
			{
				expired.Add(time);
			}
		}
		foreach (float time in expired)
		{
			_speedHistory.Remove(time);
		}
		for (int i = 0; i < 4; i++)
		{
			// Buckets with one sample need no division; empty buckets stay 0 and enter the
			// interpolation as zero speed.
			if (counts[i] > 1)
			{
				averages[i] /= counts[i];
			}
		}
		// The Hermite curve over buckets placed at 0, -1, -2 and -3 is evaluated at 1, one second
		// ahead of now.
		float predictedSpeed = SplineInterpolator.InterpolationHermite(sampleTimes, averages, 1f);
		// For example, with target 100, current speed 90 and predicted 110 under forward input, z
		// becomes 0 so the body coasts instead of overshooting. A body that is above target and
		// predicted to stay above gets z = -1.
		if (currentSpeed < _targetSpeed && predictedSpeed > _targetSpeed && steering.z > 0f)
		{
			steering.z = 0f;
		}
		else if (currentSpeed > _targetSpeed && predictedSpeed < _targetSpeed && steering.z > 0f)
		{
			steering.z = 0f;
		}
		else if (currentSpeed > _targetSpeed && predictedSpeed > _targetSpeed)
		{
			steering.z = -1f;
		}
	}
}
