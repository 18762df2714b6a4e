/*
 * Serializable set of six per-face flags, all true by default.
 */
using System;

[Serializable]
public class CubeOccludingFaces
{
	public bool up = true;

	public bool down = true;

	public bool left = true;

	public bool right = true;

	public bool back = true;

	public bool front = true;
}
