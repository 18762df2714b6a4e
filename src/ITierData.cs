/*
 * Registers callbacks that receive tier data as four lists, and fusion shield tier values as one
 * list.
 */
using System;
using System.Collections.Generic;

public interface ITierData
{
    void RegisterOnTierDataLoaded(Action<List<float>, List<uint>, List<uint>, List<string>> callback);

    void RegisterOnFusionShieldTierDataLoaded(Action<List<uint>> callback);
}
