/*
 * On Start, hands its inspector-authored list of hints and HintPeriod to the injected hint system.
 */
using System.Collections.Generic;
using UnityEngine;
using Svelto.IoC;
public sealed class HintSystemData : MonoBehaviour
{
	public List<Hint> AllHints = new List<Hint>();
	public float HintPeriod = 5.0f;
    private IHintSystem _hintSystem;

    [Inject]
    internal IHintSystem HintSystem
    {
	    private get { return this._hintSystem; }
	    set { this._hintSystem = value; }
    }
    private void Start()
    {
	    this.HintSystem.AddHints(this.AllHints, this.HintPeriod);
    }
}
