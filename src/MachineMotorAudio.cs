using UnityEngine;

public sealed class MachineMotorAudio : MonoBehaviour
{
	private const int MAX_WHEEL_LEVELS = 6;

	private CubeWheel[] _wheels = new CubeWheel[0];
	private CubeInstance[] mInstances;
	private WheelGraphics[] mGraphics;
	private int[] mWheelCount = new int[MAX_WHEEL_LEVELS];
	private string _mainEngineEvent = string.Empty;
	private string _wheelImpactEvent = string.Empty;
	private string[] _wheelEvents = new string[MAX_WHEEL_LEVELS];
	private float[] mMotorWheelRPM = new float[MAX_WHEEL_LEVELS];
	private float[] mMotorWheelTorque = new float[MAX_WHEEL_LEVELS];
	private float mMainEngineRPM;
	private float mMainTraction;
	private bool[] mMotorWheelSoundActive = new bool[MAX_WHEEL_LEVELS];
	private float mRemoveSoundThreshold = 0.0001f;
	private float mSetOneSoundThreshold = 0.9999f;
	private float mRefreshTimer;
	private int mWheelsOnGroundCount;
	private int mOldWheelsOnGroundCount;
	private bool mEngineActive;
	private bool mInitialized;

	void Start()
	{
		InitializeEventNames();
		_wheels = GetComponentsInChildren<CubeWheel>();
		int wheelCount = _wheels.Length;
		mInstances = new CubeInstance[wheelCount];
		mGraphics = new WheelGraphics[wheelCount];
		if (_wheels.Length > 0)
		{
			Fabric.EventManager.Instance.PostEvent(_mainEngineEvent, Fabric.EventAction.PlaySound, null, gameObject);
			mEngineActive = true;
			int level = 0;
			int levelTotal = 0;
			for (int i = 0; i < wheelCount; i++)
			{
				if (_wheels[i] != null)
				{
					mInstances[i] = _wheels[i].GetComponent<CubeInstance>();
					mGraphics[i] = _wheels[i].GetComponent<WheelGraphics>();
					level = _wheels[i].Level;
					levelTotal += level;
					// Check to make sure we don't go out of bounds
					if (level > 0 && level <= MAX_WHEEL_LEVELS && _wheels[i].motorized)
					{
						if (mWheelCount[level - 1] == 0)
						{
							// Start the event if that particular wheel level on this car has never been started before.
							Fabric.EventManager.Instance.PostEvent(_wheelEvents[level - 1], Fabric.EventAction.PlaySound, null, gameObject);
							Fabric.EventManager.Instance.SetParameter(_wheelEvents[level - 1], StringResolver.ResolveString(85279770), _wheels[i].GetLoad() * 2.0f, gameObject);
						}
						mWheelCount[level - 1]++;
					}
				}
			}
			float average = (float)levelTotal / (float)_wheels.Length;
			Fabric.EventManager.Instance.SetParameter(_mainEngineEvent, StringResolver.ResolveString(85279761), average, gameObject);
		}

		mInitialized = true;
	}

	void Update()
	{
		if (mRefreshTimer < 0.0f && _wheels.Length > 0)
		{
			// Poll the wheels only every quarter second to keep the framerate up.
			mRefreshTimer = 0.25f;
			float averageRPM = 0.0f;
			float averageTorqueMultiplier = 0.0f;
			float averageTraction = 0.0f;
			float rpm, totalTorquePercentage;
			float[] averageLevelTorque = new float[MAX_WHEEL_LEVELS];
			float[] averageLevelTorquePercentage = new float[MAX_WHEEL_LEVELS];

			mWheelsOnGroundCount = 0;
			for (int i = 0; i < _wheels.Length; i++)
			{
				// Error prevention case in the case that they remove a wheel from a car
				if (_wheels[i] != null && _wheels[i].gameObject.activeSelf)
				{
					rpm = mGraphics[i].rpm / (_wheels[i].maxRPM * 2.5f);
					if (rpm < 0.0f)
					{
						// RPM cannot by negative since it is just speed.
						rpm = rpm * -1.0f;
					}
					rpm *= 2.0f;
					averageRPM += rpm;
					totalTorquePercentage = _wheels[i].GetLoad() * 2.0f;
					averageTorqueMultiplier += totalTorquePercentage;
					averageTraction += _wheels[i].GetMaxSlip();
					int index = _wheels[i].Level;
					averageLevelTorque[index - 1] += rpm;
					averageLevelTorquePercentage[index - 1] += totalTorquePercentage;
					if (_wheels[i].GetWheelOnGround())
					{
						mWheelsOnGroundCount++;
					}
				}
			}

			averageRPM = Mathf.Clamp(averageRPM / _wheels.Length, mRemoveSoundThreshold, mSetOneSoundThreshold);
			averageTorqueMultiplier = Mathf.Clamp(averageTorqueMultiplier, mRemoveSoundThreshold, mSetOneSoundThreshold);
			averageTraction = Mathf.Clamp(averageTraction / _wheels.Length, mRemoveSoundThreshold, mSetOneSoundThreshold);

			// Used to make sure we don't start one of the wheel level events.
			bool start = false;
			// Keep it simple, go from six to one and make sure you are using the highest level wheel for the torque percentage
			for (int i = MAX_WHEEL_LEVELS - 1; i >= 0; i--)
			{
				// If we need to start then check to see if the event needs to be started or not.
				if (!start)
				{
					// Lets stop this wheel take it out of the mix if it was previously being played.
					if (mMotorWheelSoundActive[i])
					{
						Fabric.EventManager.Instance.SetParameter(_wheelEvents[i], StringResolver.ResolveString(85281245), 0.0f, gameObject);
						mMotorWheelSoundActive[i] = false;
					}
				}
				else
				{
					// Only add the sound to the mix if it has not been added yet.
					if (!mMotorWheelSoundActive[i])
					{
						Fabric.EventManager.Instance.SetParameter(_wheelEvents[i], StringResolver.ResolveString(85281245), 1.0f, gameObject);
						mMotorWheelSoundActive[i] = true;
					}
				}
				// Only change the motor RPM for the wheels present on the car
				if (mWheelCount[i] > 0)
				{
					float averageTemp = Mathf.Clamp((averageLevelTorque[i]*2.0f) / mWheelCount[i], mRemoveSoundThreshold, mSetOneSoundThreshold);
					if (mMotorWheelRPM[i] != averageTemp)
					{
						Fabric.EventManager.Instance.SetParameter(_wheelEvents[i], StringResolver.ResolveString(85279757), averageTemp, gameObject);
						if (averageTemp == mRemoveSoundThreshold)
						{
							// Stop the sound from playing based on threshold
							Fabric.EventManager.Instance.PostEvent(_wheelEvents[i], Fabric.EventAction.StopSound, null, gameObject);

						}
						else if (mMotorWheelRPM[i] == mRemoveSoundThreshold)
						{
							// Start sound playing based on threshold.
							Fabric.EventManager.Instance.PostEvent(_wheelEvents[i], Fabric.EventAction.PlaySound, null, gameObject);
						}
						mMotorWheelRPM[i] = averageTemp;
					}
					float averageTemp2 = Mathf.Clamp(averageLevelTorquePercentage[i] / mWheelCount[i], mRemoveSoundThreshold, mSetOneSoundThreshold);
					if (mMotorWheelTorque[i] != averageTemp2)
					{
						Fabric.EventManager.Instance.SetParameter(_wheelEvents[i], StringResolver.ResolveString(85279770), averageTemp2, gameObject);
						mMotorWheelTorque[i] = averageTemp2;
					}
					// Make sure next time we are ready to start any more sound as they are overriding this one.
					start = true;
				}
			}

			if (mWheelsOnGroundCount != mOldWheelsOnGroundCount)
			{
				if (mWheelsOnGroundCount > mOldWheelsOnGroundCount)
				{
					float speedImpactMultiplier = 0.0f;
					if (_wheels[0].GetBody() != null && !_wheels[0].isRemotePlayer)
					{
						float speedMultiplier = 0.25f * Mathf.Clamp((float)(mWheelsOnGroundCount-mOldWheelsOnGroundCount), 1, 4); 
						float massMultiplier = 1.0f / 3000.0f;
						speedImpactMultiplier = Mathf.Clamp(_wheels[0].GetBody().mass * massMultiplier, 0.1f, 0.95f) * speedMultiplier;
						Fabric.EventManager.Instance.SetParameter(_wheelImpactEvent, StringResolver.ResolveString(85279803), Mathf.Clamp(averageRPM, 0.0f, 0.95f), gameObject);
						Fabric.EventManager.Instance.SetParameter(_wheelImpactEvent, StringResolver.ResolveString(85279799), speedImpactMultiplier, gameObject);
						Fabric.EventManager.Instance.PostEvent(_wheelImpactEvent, Fabric.EventAction.PlaySound, null, gameObject);
					}
				}

				mOldWheelsOnGroundCount = mWheelsOnGroundCount;
			}

			if (mMainEngineRPM != averageRPM)
			{
				// We need to change the RPM we are using.
				Fabric.EventManager.Instance.SetParameter(_mainEngineEvent, StringResolver.ResolveString(85279757), averageRPM, gameObject);
				mMainEngineRPM = averageRPM;
			}
			if (mMainTraction != averageTraction)
			{
				// We need to change the traction of the ship
				Fabric.EventManager.Instance.SetParameter(_mainEngineEvent, StringResolver.ResolveString(85279776), averageTraction, gameObject);
				mMainTraction = averageTraction;
			}
		}
		else
		{
			// Lets decrement the timer so we will check for changes after a quarter second of time passes.
			mRefreshTimer -= Time.deltaTime;
		}
	}

	void OnDisable()
	{
		if (mInitialized)
		{
			// Go ahead and stop everything.
			if (Fabric.EventManager.Instance == null)
			{
				return;
			}
			if (mEngineActive)
			{
				Fabric.EventManager.Instance.PostEvent(_mainEngineEvent, Fabric.EventAction.StopSound, null, gameObject);
			}

			for (int i = 0; i < _wheelEvents.Length; i++)
			{
				if (mWheelCount[i] > 0)
				{
					Fabric.EventManager.Instance.PostEvent(_wheelEvents[i], Fabric.EventAction.StopSound, null, gameObject);
				}
			}
		}
	}

	private void InitializeEventNames()
	{
		_mainEngineEvent = StringResolver.ResolveString(85279952);
		_wheelImpactEvent = StringResolver.ResolveString(85279997);
		_wheelEvents[0] = StringResolver.ResolveString(85279969);
		_wheelEvents[1] = StringResolver.ResolveString(85279879);
		_wheelEvents[2] = StringResolver.ResolveString(85279909);
		_wheelEvents[3] = StringResolver.ResolveString(85280635);
		_wheelEvents[4] = StringResolver.ResolveString(85280537);
		_wheelEvents[5] = StringResolver.ResolveString(85280575);
	}
}
