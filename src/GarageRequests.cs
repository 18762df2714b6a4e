/*
 * The garage's request contracts: loading the garage (its slots and which one is selected),
 * switching to another slot, the price of a new slot, reloading a slot's robot after a save,
 * loading the community robot offered for rent, clearing a slot's cached robot and renaming a
 * slot's robot; with the values they carry.
 */
using Svelto.ServiceLayer;

internal interface IGarageRequest : IAnswerOnComplete<GarageDataResponse>, IServiceRequest
{
}

internal interface ISelectGarageSlotRequest : IServiceRequest<GarageSlotSelection>, IAnswerOnComplete<GarageSlotSelection>
{
}

internal interface IGarageSlotPriceRequest : IAnswerOnComplete<uint>, IServiceRequest
{
}

internal interface ISavedMachineRequest : IServiceRequest<TimedFlag>, IAnswerOnComplete<LoadedMachine>
{
}

internal interface ISuccessCallbackTarget : IAnswerOnComplete<SessionHolder>, IServiceRequest
{
}

internal interface PurchaseCommand : IServiceRequest<uint>
{
}

internal interface NameChangeRequest : IServiceRequest<NameChangeData>, IAnswerOnComplete<string>
{
}

/// <summary>
/// The slot selection sent on a garage switch: the garage slot, the rental slot and whether the
/// rental is the one selected.
/// </summary>
internal sealed class GarageSlotSelection
{
    public readonly uint garageSlot;
    public readonly uint rentalSlot;
    public readonly bool isRental;

    public GarageSlotSelection(uint garageSlot, uint rentalSlot, bool isRental)
    {
        this.garageSlot = garageSlot;
        this.rentalSlot = rentalSlot;
        this.isRental = isRental;
    }
}

/// <summary>
/// A new name for the robot of a garage slot.
/// </summary>
internal sealed class NameChangeData
{
    public readonly uint slot;
    public readonly string name;

    public NameChangeData(uint slot, string name)
    {
        this.slot = slot;
        this.name = name;
    }
}
