/*
 * Svelto legacy component that only exposes a Rigidbody reference.
 */
using Svelto.ES.Legacy;
using UnityEngine;

namespace Simulation
{
	public sealed class LocalPlayerRigidbody : MonoBehaviour, IComponent
	{
		public Rigidbody rb;
	}
}
