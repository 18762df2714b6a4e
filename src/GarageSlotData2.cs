/*
 * One robot the player rents from the community shop: the robot's record, the start and the end
 * of the rental (abjv: the end, when it expires), its position among the rentals and three flags,
 * the last of which says whether the player has rated the robot yet.
 */
using System;

internal sealed class GarageSlotData2
{
    readonly RobotRecord _record;
    readonly DateTime _firstDate;
    readonly DateTime _secondDate;
    readonly bool _firstFlag;
    readonly uint _index;
    readonly bool _secondFlag;
    bool _rated;

    public GarageSlotData2(RobotRecord record, DateTime firstDate, DateTime secondDate, bool firstFlag, uint index, bool secondFlag, bool rated)
    {
        _record = record;
        _firstDate = firstDate;
        _secondDate = secondDate;
        _firstFlag = firstFlag;
        _index = index;
        _secondFlag = secondFlag;
        _rated = rated;
    }

    public RobotRecord abjt()
    {
        return _record;
    }

    public DateTime abjv()
    {
        return _secondDate;
    }

    public uint abkb()
    {
        return _index;
    }

    public bool abkd()
    {
        return _secondFlag;
    }

    public void abke(bool rated)
    {
        _rated = rated;
    }

    public bool abkf()
    {
        return _rated;
    }
}
