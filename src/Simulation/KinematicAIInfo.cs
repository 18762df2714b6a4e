/*
 * Serializable speed scale setting, default 0.25, read by KinematicAIController.Initialize.
 */
namespace Simulation
{
	using System;

	[Serializable]
	public sealed class KinematicAIInfo
	{
		public float speedScale = 0.25f;
	}
}
