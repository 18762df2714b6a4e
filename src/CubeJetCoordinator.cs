/*
 * Tracks the CubeJet children found under a root and rescales each active jet by how many active
 * jets share its facing direction. On each tick it drops destroyed jets and counts the active
 * ones. It recomputes the scaling only when that count changes. It also pushes the enabled flag
 * that the alignment-rectifier start and end calls toggle.
 */
using System;
using System.Collections.Generic;
using Svelto.ES.Legacy;
using Svelto.Ticker;
using UnityEngine;

internal sealed class CubeJetCoordinator : CubeHoverBladeBase, IComponent, ITickable, ITickableBase
{
	private int activeJetCount;

	private List<CubeJet> jets = new List<CubeJet>();

	private bool functionalsEnabled = true;

	/// <summary>
	/// The coordinator joins the ticker only when at least one jet was found under the root.
	/// </summary>
	public void RegisterJets(GameObject root, ITicker ticker)
	{
		CubeJet[] found = root.GetComponentsInChildren<CubeJet>();
		if (found.Length == 0)
		{
			return;
		}
		jets.AddRange(found);
		ticker.Add(this);
	}

	public void AlignmentRectifierStarted()
	{
		functionalsEnabled = false;
		ApplyFunctionalsEnabled();
	}

	public void AlignmentRectifierEnded()
	{
		functionalsEnabled = true;
		ApplyFunctionalsEnabled();
	}

	public void Tick(float deltaSec)
	{
		// Unity's overloaded == makes destroyed jets compare equal to null, so they are removed
		// before their gameObject is read.
		jets.RemoveAll(IsMissing);
		int count = 0;
		for (int i = 0; i < jets.Count; i++)
		{
			if (jets[i].gameObject.activeSelf)
			{
				count++;
			}
		}
		// Example: going from 4 active jets to 3 recalculates and reapplies the flag; a later tick
		// that still counts 3 does nothing.
		if (activeJetCount != count)
		{
			RecalculateDiminishingReturns(count);
			ApplyFunctionalsEnabled();
		}
	}

	private void ApplyFunctionalsEnabled()
	{
		for (int i = 0; i < jets.Count; i++)
		{
			CubeJet jet = jets[i];
			if (jet != null)
			{
				jet.SetFunctionalsEnabled(functionalsEnabled);
			}
		}
	}

	/// <summary>
	/// Every face is seeded with 0 so the increment never hits a missing key. Example: three active
	/// jets on one face and one on another pass 3 to each of the three and 1 to the single jet.
	/// </summary>
	private void RecalculateDiminishingReturns(int count)
	{
		activeJetCount = count;
		Dictionary<CubeFace, int> jetsPerFace = new Dictionary<CubeFace, int>();
		foreach (CubeFace face in Enum.GetValues(typeof(CubeFace)))
		{
			jetsPerFace[face] = 0;
		}
		for (int i = 0; i < jets.Count; i++)
		{
			CubeJet jet = jets[i];
			if (jet.gameObject.activeSelf)
			{
				jetsPerFace[jet.FacingDirection]++;
			}
		}
		for (int j = 0; j < jets.Count; j++)
		{
			CubeJet jet = jets[j];
			if (jet.gameObject.activeSelf)
			{
				jet.diminishingReturns.CalculateDiminishingReturnsScale(jetsPerFace[jet.FacingDirection]);
			}
		}
	}

	private static bool IsMissing(CubeJet jet)
	{
		return jet == null;
	}
}
