/*
 * Turns each pass of character input into throttled network messages for the local player. It
 * compares axis signs, the two buttons, the head-light state and the charge request against the
 * values last sent, and marks any difference as a change. A CommandPayload is sent at most once
 * every 0.125 seconds. Remembered values change only when a send happens, so a change made during
 * the throttle window still goes out afterwards.
 */
using Svelto.ES.Legacy;
using Svelto.IoC;
using UnityEngine;

internal sealed class NetworkInputSender : IAuthorityComponent, IInputComponent, IComponent
{
	private bool wasPrimaryPressed;

	private bool wasSecondaryPressed;

	private int horizontalInput;

	private int verticalInput;

	private bool wasLightOn;

	private bool wasCharging;

	private bool chargeRequested;

	private bool inputChanged;

	private bool hasContinuousInput;

	private float lastSendTime;

	[Inject]
	public INetworkEventHandler Network { private get; set; }

	[Inject]
	public TargetAssignments LocalPlayer { private get; set; }

	[Inject]
	public IChargeController InputTracker { private get; set; }

	[Inject]
	public HeadLightController Resolver { private get; set; }

	[Inject]
	public LobbyStartTimer InputGate { private get; set; }

	public void HandleCharacterInput(InputCharacterData input)
	{
		// Input is ignored while the lobby gate is open or the local player has no slot.
		if (!InputGate.IsClosed() || !LocalPlayer.HasPlayerSlot())
		{
			return;
		}
		float horizontal = input.data[0];
		float vertical = input.data[1];
		bool primary = input.data[2] != 0f;
		bool secondary = input.data[3] != 0f;
		float extraAxisA = input.data[4];
		float extraAxisB = input.data[5];
		bool extraButtonA = input.data[6] != 0f;
		bool extraButtonB = input.data[7] != 0f;
		bool lightOn = Resolver.IsLightOn(LocalPlayer.GetPlayerSlot());
		bool charging = InputTracker.IsChargeRequested();
		// The charge request is consumed on every call, so it is collected into chargeRequested
		// below and kept until the next send.
		InputTracker.ClearChargeRequest();
		// Only the signs of the axes are compared; for example, 0.3 and 0.9 both give 1, so a
		// small analogue change does not trigger a send, though the raw values are what get sent.
		int horizontalSign = 0;
		int verticalSign = 0;
		if (horizontal > 0f)
		{
			horizontalSign = 1;
		}
		else if (horizontal < 0f)
		{
			horizontalSign = -1;
		}
		if (vertical > 0f)
		{
			verticalSign = 1;
		}
		else if (vertical < 0f)
		{
			verticalSign = -1;
		}
		if (horizontalSign != horizontalInput || verticalSign != verticalInput || primary != wasPrimaryPressed || secondary != wasSecondaryPressed || lightOn != wasLightOn || charging != wasCharging)
		{
			inputChanged = true;
		}
		chargeRequested |= charging;
		// Axes 4 to 7 are not part of the change check; activity on them only forces a resend once
		// 15 seconds have passed since the last one.
		if (extraAxisA != 0f || extraAxisB != 0f || extraButtonA || extraButtonB)
		{
			hasContinuousInput = true;
		}
		if (hasContinuousInput && Time.time - lastSendTime > 15f)
		{
			inputChanged = true;
		}
		// Example: a change arriving 0.05 s after the last send waits, because inputChanged stays
		// true and the payload goes out on the first call past 0.125 s.
		if (inputChanged && Time.time - lastSendTime > 0.125f)
		{
			inputChanged = false;
			hasContinuousInput = false;
			lastSendTime = Time.time;
			CommandPayload payload = new CommandPayload(LocalPlayer.GetPlayerSlot(), new TuningData(horizontal, vertical, primary, secondary, lightOn), new AlignmentRectifierInput(chargeRequested));
			Network.Handle(NetworkEvents.NetworkEvent.OnPlayerInputChanged, (SerializableData)payload);
			wasPrimaryPressed = primary;
			wasSecondaryPressed = secondary;
			horizontalInput = horizontalSign;
			verticalInput = verticalSign;
			wasCharging = charging;
			wasLightOn = lightOn;
			chargeRequested = false;
		}
	}
}
