/*
 * Drives the steering angle of ski graphics on a remote machine from that machine's horizontal
 * input, and forwards physics ticks to a ski audio manager. InitialiseMachineSkis must run first:
 * it collects each CubeSki under the container with its SkiGraphics, registers with the ticker and
 * builds the audio manager. Tick then looks up the machine control lazily and turns or recentres
 * every active ski.
 */
using System.Collections.Generic;
using UnityEngine;
using Svelto.Ticker;

namespace Simulation
{
	public class SkiRemoteManager : IPhysicallyTickable, ITickable
	{
		public void InitialiseMachineSkis(Rigidbody container, ITicker ticker)
		{
			CubeSki[] componentsInChildren = container.GetComponentsInChildren<CubeSki>();
			if (componentsInChildren.Length == 0)
			{
				return;
			}
			this._container = container;
			this._containerGameObject = this._container.gameObject;
			int i = 0;
			int num = componentsInChildren.Length;
			while (i < num)
			{
				CubeSki cubeSki = componentsInChildren[i];
				SkiGraphics component = cubeSki.GetComponent<SkiGraphics>();
				this._skis[cubeSki] = component;
				i++;
			}
			ticker.Add(this);
			this._audioManager = new SkiAudioManager(this._container, componentsInChildren);
		}

		public void Tick(float dt)
		{
			if (this._container == null)
			{
				return;
			}
			// The control is searched for on every tick until found, and ticks do nothing until
			// then.
			if (this._machine == null)
			{
				this.FindMachine();
			}
			if (this._machine == null)
			{
				return;
			}
			this.UpdateSkis(dt);
		}

		private void UpdateSkis(float dt)
		{
			bool flag = this._machine.horizontalAxis > 0f;
			bool flag2 = this._machine.horizontalAxis < 0f;
			// True only when the axis is nonzero; otherwise the skis recentre.
			if (flag != flag2)
			{
				float num = 0f;
				if (flag)
				{
					num = 1f;
				}
				else if (flag2)
				{
					num = -1f;
				}
				num *= dt;
				foreach (KeyValuePair<CubeSki, SkiGraphics> keyValuePair in this._skis)
				{
					CubeSki key = keyValuePair.Key;
					SkiGraphics value = keyValuePair.Value;
					if (key.gameObject.activeSelf)
					{
						float a = value.steerAngle;
						float maxSteerAngle = key.maxSteerAngle;
						// With dt 0.02 and 90 degrees per second, each tick turns the angle by
						// 1.8, clamped to plus or minus maxSteerAngle.
						float b = num * key.steerDegreesPerSec;
						value.steerAngle = Mathf.Clamp(a + b, -maxSteerAngle, maxSteerAngle);
					}
				}
				return;
			}
			foreach (KeyValuePair<CubeSki, SkiGraphics> keyValuePair2 in this._skis)
			{
				CubeSki key2 = keyValuePair2.Key;
				SkiGraphics value2 = keyValuePair2.Value;
				if (key2.gameObject.activeSelf)
				{
					// Recentring starts from the ski state's angle, not the graphics angle,
					// stepping toward zero. With step 1.8, 10 becomes 8.2 and 1.0 snaps to 0.
					float num2 = key2.GetSkiState().steerAngle;
					float num3 = dt * key2.steerDegreesPerSec;
					if (Mathf.Abs(num2) > num3)
					{
						value2.steerAngle = num2 - num3 * Mathf.Sign(num2);
					}
					else
					{
						value2.steerAngle = 0f;
					}
				}
			}
		}

		private void FindMachine()
		{
			// Only components on the container's own GameObject are checked, and the first
			// IMachineControl wins.
			MonoBehaviour[] components = this._containerGameObject.GetComponents<MonoBehaviour>();
			int i = 0;
			int num = components.Length;
			while (i < num)
			{
				if (components[i] is IMachineControl)
				{
					this._machine = (components[i] as IMachineControl);
					break;
				}
				i++;
			}
		}

		public void PhysicsTick(float dt)
		{
			this._audioManager.FixedUpdate(dt);
		}

		private Dictionary<CubeSki, SkiGraphics> _skis = new Dictionary<CubeSki, SkiGraphics>();

		private IMachineControl _machine;

		private GameObject _containerGameObject;

		private Rigidbody _container;

		private SkiAudioManager _audioManager;
	}
}
