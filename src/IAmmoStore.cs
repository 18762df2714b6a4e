/*
 * The player's rentals of community robots and the cost tiers of community robots, loaded from
 * the server: a load, a callback for when it is done, a reload with a callback, the rentals by
 * slot, one rental by slot, the rental of a robot by its id, and the tiers.
 */
using System;
using System.Collections.Generic;

internal interface IAmmoStore
{
    /// <summary>Starts loading the rentals and the cost tiers.</summary>
    void __na0575947d57f22235e403bd9();

    /// <summary>Calls onLoaded once the rentals and tiers are loaded (at once if they are).</summary>
    void __n4f5c5a5c7d579bf0a8abbaad(Action onLoaded);

    /// <summary>Loads again and calls onLoaded when done.</summary>
    void __ne860b84a64fc5c94f66579c8(Action onLoaded);

    /// <summary>The rentals by their slot.</summary>
    Dictionary<uint, GarageSlotData2> __n3c8ce69f9ee68aff0e9a7218();

    /// <summary>The rental in a slot.</summary>
    GarageSlotData2 __na9903f598917b89df305f062(uint slot);

    /// <summary>Whether the player rents the robot with that id, and until when.</summary>
    bool __n64bfde2b7febc403dca87d32(uint robotId, out DateTime rentedUntil);

    /// <summary>The cost tiers of community robots.</summary>
    List<ValueSet> __n099967b691801096d72e1857();
}
