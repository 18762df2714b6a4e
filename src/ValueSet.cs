/// <summary>
/// Plain holder of six public unsigned integer fields, with no behaviour.
/// </summary>
internal sealed class ValueSet
{
    public uint Value1;
    public uint Value2;
    public uint Value3;
    public uint Value4;
    public uint Value5;
    public uint Value6;
}
