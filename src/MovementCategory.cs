/// <summary>
/// Movement part categories, with NotMovement as zero for parts that do not move.
/// </summary>
public enum MovementCategory
{
    NotMovement,
    Wheel,
    Hover,
    Wing,
    Rudder,
    Helium,
    Legs,
    TankTracks,
    Rotors
}
