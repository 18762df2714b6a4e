/*
 * Receives an AwardedClockCyclesData through Inject, then on Execute calls the injected
 * OverclockService's wag once for each player id, passing the value at the same index and false.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Svelto.Command;


sealed class ApplyBatchCommand : Svelto.Command.ICommand, Svelto.Command.IInjectableCommand
{
    private AwardedClockCyclesData _hitData;
    private OverclockService _overclockService;

    [Svelto.IoC.Inject]
    public OverclockService WagService
    {
        private get
        {
            return _overclockService;
        }
        set
        {
            _overclockService = value;
        }
    }

	public Svelto.Command.ICommand Inject(System.Object value)
	{
		// The `as` cast leaves null for any other type, and Execute reads the data without a
		// check.
		_hitData = value as AwardedClockCyclesData;
		
		return this;
	}
	
	public void Execute()
	{
        // The two lists are parallel and read by index, so values needs at least as many entries
        // as ids.
        List<int> ids = _hitData.playerIds;
        List<float> values = _hitData.awardedCycles;

        for (int i = 0; i < ids.Count; ++i)
        {
            WagService.wag(ids[i], values[i], false);
        }
	}
}
