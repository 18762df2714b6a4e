/*
 * Holds one float per CharacterInputAxis value, indexed by the enum cast to int; an axis whose int
 * is not below the enum's count throws.
 */
using System;

public sealed class InputCharacterData
{
	public float[] data = new float[Enum.GetValues(typeof(CharacterInputAxis)).Length];

	public void Reset()
	{
		Array.Clear(data, 0, data.Length);
	}

	public void Set(CharacterInputAxis axis, float value)
	{
		data[(int)axis] = value;
	}

	public float this[CharacterInputAxis i]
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
