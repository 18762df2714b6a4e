/*
 * The machine-wide managers of movement parts (tank tracks, docked hover blades, jets, aerofoils,
 * skis): while the machine's alignment rectifier works they hold their parts still.
 */
public interface CubeHoverBladeBase
{
    void AlignmentRectifierStarted();

    void AlignmentRectifierEnded();
}
