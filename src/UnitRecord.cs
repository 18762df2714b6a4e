/*
 * The record a UnitStats entry was read from; the stats only hold it and hand it back.
 */
internal sealed class UnitRecord
{
}
