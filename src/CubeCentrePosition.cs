/*
 * Empty marker component that tags a part by its presence.
 */
using UnityEngine;

public sealed class CubeCentrePosition : MonoBehaviour
{
	public CubeCentrePosition()
	{
	}
}
