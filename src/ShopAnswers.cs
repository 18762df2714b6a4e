/*
 * What the shop and economy requests answer with: robot data, item lists, cost tiers, earnings,
 * rental and purchase results and the steam order.
 */
using System;
using System.Collections.Generic;

/// <summary>The saved model of a robot in the curated shop.</summary>
internal sealed class RobotShopItemData
{
    public byte[] data;
}

/// <summary>The curated shop's robots.</summary>
internal sealed class GetItemsConfigResponse
{
    public List<RecordEntry> items;
}

/// <summary>The cost tiers of community robots, by robot ranking.</summary>
internal sealed class CubeListResponse
{
    public List<ValueSet> costTiers;
}

/// <summary>The community shop earnings: two amounts waiting and two amounts collected.</summary>
internal sealed class ClaimShopEarningsAnswer
{
    public uint tqu;
    public uint tqv;
    public uint tqw;
    public uint tqx;
}

/// <summary>The currency a rental or a community robot was paid in.</summary>
internal enum GameCurrency
{
    RP,
    GC,
}

/// <summary>Why the server refused a rental or purchase; Success is 0.</summary>
internal enum ServiceErrorCode
{
    Success,
    AlreadyRented,
    NotRentedTo,
    InsufficientFunds,
    LevelTooLow,
}

/// <summary>The outcome of renting, renewing or buying a community robot.</summary>
internal sealed class TransactionResult
{
    public Mothership.RobotShopTransactionType Result;
    public DateTime LastTransactionDateTime;
    public GameCurrency PurchaseCurrency;
    public ServiceErrorCode ErrorCode;

    public ServiceErrorCode GetErrorCode()
    {
        return ErrorCode;
    }

    public Mothership.RobotShopTransactionType GetTransactionType()
    {
        return Result;
    }
}

/// <summary>A bought curated robot: its model, the cubes it is made of and its tier.</summary>
internal sealed class PurchaseRobotResponse
{
    public byte[] machineData;
    public Dictionary<uint, uint> cubeCounts;
    public uint tier;
}

/// <summary>The wallet after buying premium time, and the premium time now left.</summary>
internal sealed class PurchaseResponse
{
    public uint[] currencies;
    public TimeSpan remainingPlayTime;
}

/// <summary>A premium time offer: its name and its price in GC.</summary>
internal sealed class PremiumOffer
{
    public string name;
    public uint cost;
}

/// <summary>The steam order a microtransaction was authorized under.</summary>
internal sealed class alg
{
    public ulong oqm;
}
