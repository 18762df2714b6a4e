/// <summary>
/// Movement kinds for a robot, from wing to drone, numbered from zero.
/// </summary>
public enum MovementType
{
    WING,
    HOVER,
    LEGS,
    TANKTRACKS,
    ROTORS,
    WHEEL,
    DRONE
}
