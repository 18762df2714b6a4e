/*
 * Reads driving controls for one part from the nearest ancestor implementing IMachineControl and
 * exposes them as directional flags. Awake starts GetInputs on the TaskRunner, which copies the
 * control values once per frame until the transform is gone. While no control is found, it retries
 * the search every frame and reports all inputs off. ToggleDirection flips the sign of the forward
 * or turning axis, and Reset clears both flips.
 */
using System.Collections;
using UnityEngine;

public sealed class CubeInput : MonoBehaviour
{
	public bool Forward
	{
		get
		{
			return this.forwardAxis > 0f;
		}
	}

	public bool Back
	{
		get
		{
			return this.forwardAxis < 0f;
		}
	}

	public bool Right
	{
		get
		{
			return this.horizontalAxis > 0f;
		}
	}

	public bool Left
	{
		get
		{
			return this.horizontalAxis < 0f;
		}
	}

	public bool Up
	{
		get
		{
			return this.verticalAxis > 0f;
		}
	}

	public bool Down
	{
		get
		{
			return this.verticalAxis < 0f;
		}
	}

	public bool Fire
	{
		get
		{
			return this.fire;
		}
	}

	public bool Fire2
	{
		get
		{
			return this.fire2;
		}
	}

	public bool LightToggle
	{
		get
		{
			return this.lightToggle;
		}
	}

	public bool PulseAR
	{
		get
		{
			return this.pulseAR;
		}
	}

	public bool ToggleForwardInput
	{
		get
		{
			return this.togForwardInput;
		}
	}

	public bool ToggleTurningInput
	{
		get
		{
			return this.togTurningInput;
		}
	}

	private void Awake()
	{
		this.rootTransform = base.transform;
		TaskRunner.Instance.Run(this.GetInputs(), true);
	}

	private void FetchInputWrapper()
	{
		if (this.rootTransform != null)
		{
			Transform parent = this.rootTransform.parent;
			// Stops at the first ancestor with a match; within it the last matching component
			// wins, as the loop does not break.
			while (parent != null && this.inputWrapper == null)
			{
				MonoBehaviour[] components = parent.GetComponents<MonoBehaviour>();
				foreach (MonoBehaviour monoBehaviour in components)
				{
					if (monoBehaviour is IMachineControl)
					{
						this.inputWrapper = (monoBehaviour as IMachineControl);
					}
				}
				parent = parent.parent;
			}
		}
	}

	private IEnumerator GetInputs()
	{
		while (this.rootTransform != null)
		{
			if (this.inputWrapper == null)
			{
				this.FetchInputWrapper();
				this.forwardAxis = 0f;
				this.horizontalAxis = 0f;
				this.verticalAxis = 0f;
				this.fire = false;
				this.fire2 = false;
				this.pulseAR = false;
				this.lightToggle = false;
			}
			else
			{
				this.forwardAxis = this.inputWrapper.forwardAxis;
				this.horizontalAxis = this.inputWrapper.horizontalAxis;
				// A toggled axis is negated, so Forward and Back, or Right and Left, swap.
				if (this.togForwardInput)
				{
					this.forwardAxis *= -1f;
				}
				if (this.togTurningInput)
				{
					this.horizontalAxis *= -1f;
				}
				// Upward wins when both vertical controls are held.
				if (this.inputWrapper.moveUpwards)
				{
					this.verticalAxis = 1f;
				}
				else if (this.inputWrapper.moveDown)
				{
					this.verticalAxis = -1f;
				}
				else
				{
					this.verticalAxis = 0f;
				}
				// Fire counts as pressed only above 0.001.
				this.fire = (this.inputWrapper.fire1 > 0.001f);
				this.fire2 = (this.inputWrapper.fire2 > 0.001f);
				this.pulseAR = this.inputWrapper.pulseAR;
				this.lightToggle = this.inputWrapper.toggleLight;
			}
			yield return null;
		}
		yield break;
	}

	public void Reset()
	{
		this.togForwardInput = false;
		this.togTurningInput = false;
	}

	public void ToggleDirection(bool front, bool turning)
	{
		if (front)
		{
			this.togForwardInput = (!this.togForwardInput);
		}
		if (turning)
		{
			this.togTurningInput = (!this.togTurningInput);
		}
	}

	public void ClearPulseAR()
	{
		this.inputWrapper.pulseAR = false;
		this.pulseAR = false;
	}

	public IMachineControl inputWrapper;

	private float forwardAxis;

	private float horizontalAxis;

	private float verticalAxis;

	private bool fire;

	private bool fire2;

	private bool pulseAR;

	private bool lightToggle;

	private bool togForwardInput;

	private bool togTurningInput;

	private Transform rootTransform;
}
