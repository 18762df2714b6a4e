/*
 * Holds a per-map audio event name, set in the inspector, which is returned for game start.
 */
namespace Simulation
{
	using UnityEngine;

	internal sealed class MapBasedAudioEvents : MonoBehaviour
	{

		[SerializeField]
		private string gameStart;


		public string GetGameStartEvent()
		{
			return gameStart;
		}

		private void Start ()
		{
		}
	}
}
