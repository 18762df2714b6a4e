/*
 * Holds one float per EditingInputAxis value, indexed by the enum cast to int; an axis whose int
 * is not below the enum's count throws.
 */
using System;

public sealed class InputEditingData
{
	public float[] data = new float[Enum.GetValues(typeof(EditingInputAxis)).Length];

	public void Reset()
	{
		Array.Clear(data, 0, data.Length);
	}

	public void Set(EditingInputAxis axis, float value)
	{
		data[(int)axis] = value;
	}

	public float this[EditingInputAxis i]
	{
		get
		{
			return data[(int)i];
		}
		set
		{
			data[(int)i] = value;
		}
	}
}
