/// <summary>
/// Seven uint counters. The copy constructor copies each field and Reset zeroes all seven, and
/// because this is a struct, plain assignment copies them as well.
/// </summary>
internal struct CounterSet
{
    public uint Alpha;

    public uint Beta;

    public uint Gamma;

    public uint Delta;

    public uint Epsilon;

    public uint Zeta;

    public uint Eta;

    public CounterSet(CounterSet a)
    {
        Alpha = a.Alpha;
        Beta = a.Beta;
        Gamma = a.Gamma;
        Delta = a.Delta;
        Epsilon = a.Epsilon;
        Zeta = a.Zeta;
        Eta = a.Eta;
    }

    public void Reset()
    {
        Alpha = 0u;
        Beta = 0u;
        Gamma = 0u;
        Delta = 0u;
        Epsilon = 0u;
        Zeta = 0u;
        Eta = 0u;
    }
}
