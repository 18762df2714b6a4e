/*
 * Per-frame driver for a machine's rotors. Each tick reads the movement controls into direction
 * flags and turns the number of active axes into a spin intensity from 0 to 1. It then passes that
 * intensity to a rotor animator and an audio emitter and ticks both. Added rotors are sorted into
 * upright and other lists, and subclasses can override input reading, rotor-change handling and
 * physics ticks.
 */
using System.Collections.Generic;
using UnityEngine;

internal class RotorTickable : Svelto.Ticker.IPhysicallyTickable, Svelto.Ticker.ITickable, Svelto.Ticker.ITickableBase {
	private CubeRotorAnimator _animator;
	private RotorAudioEmitter _audioEmitter;
	protected Rigidbody body;
	protected IMachineControl machineControl;
	public bool isMovingUp;
	public bool isMovingDown;
	public bool isMovingRight;
	public bool isMovingLeft;
	public bool isMovingForward;
	public bool isMovingBack;
	private float _spinIntensity;
	protected List<Simulation.CubeRotor> upperRotors = new List<Simulation.CubeRotor>();
	protected List<Simulation.CubeRotor> lowerRotors = new List<Simulation.CubeRotor>();

	public RotorTickable(GameObject root) {
		// The first Rigidbody found under the root becomes the body shared by the animator and the
		// audio emitter.
		body = root.GetComponentInChildren<Rigidbody>();
		_animator = new CubeRotorAnimator(this, body);
		_audioEmitter = new RotorAudioEmitter(body);
	}

	public virtual void Tick(float deltaSec) {
		ReadInput();
		UpdateSpinIntensity();
		_animator.SetTargetSpin(_spinIntensity);
		_audioEmitter.SetVolume(_spinIntensity);
		_animator.Tick(deltaSec);
		_audioEmitter.Tick(deltaSec);
	}

	public virtual void PhysicsTick(float deltaSec) {
	}

	public void AddRotor(Simulation.CubeRotor rotor) {
		rotor.GetData().isSpinning = false;
		// Rotors on an up or down face count as upright and go into upperRotors, and all others go
		// into lowerRotors.
		rotor.GetData().isUpright = rotor.GetData().face == CubeFace.Up || rotor.GetData().face == CubeFace.Down;
		if (rotor.GetData().isUpright) {
			upperRotors.Add(rotor);
		} else {
			lowerRotors.Add(rotor);
		}
		_animator.AddRotor(rotor);
		_audioEmitter.AddRotor(rotor);
		OnRotorsChanged();
	}

	public void RemoveRotor(Simulation.CubeRotor rotor) {
		upperRotors.Remove(rotor);
		lowerRotors.Remove(rotor);
		_animator.RemoveRotor(rotor);
		_audioEmitter.RemoveRotor(rotor);
		OnRotorsChanged();
	}

	protected virtual void OnRotorsChanged() {
	}

	protected virtual void ReadInput() {
		// Pressing both up and down, or neither, cancels vertical movement.
		if (machineControl.moveUpwards != machineControl.moveDown) {
			isMovingUp = machineControl.moveUpwards;
			isMovingDown = machineControl.moveDown;
		} else {
			isMovingUp = isMovingDown = false;
		}
		// A dead zone of 0.01 keeps tiny axis values from counting as movement.
		isMovingRight = machineControl.horizontalAxis > 0.01f;
		isMovingLeft = machineControl.horizontalAxis < -0.01f;
		isMovingForward = machineControl.forwardAxis > 0.01f;
		isMovingBack = machineControl.forwardAxis < -0.01f;
	}

	private void UpdateSpinIntensity() {
		_spinIntensity = 0f;
		if (isMovingUp != isMovingDown) {
			_spinIntensity++;
		}
		if (isMovingRight != isMovingLeft) {
			_spinIntensity++;
		}
		if (isMovingForward != isMovingBack) {
			_spinIntensity++;
		}
		// Each axis with exactly one direction active adds 1, and the sum is then scaled to
		// thirds. Two active axes give about 0.67, and all three give about 1.
		_spinIntensity *= 0.333333f;
	}
}
