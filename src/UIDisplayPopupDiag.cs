/*
 * Empty component: its Start and Update do nothing.
 */
using UnityEngine;

public sealed class UIDisplayPopupDiag : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
