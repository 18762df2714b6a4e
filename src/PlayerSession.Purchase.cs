/*
 * The real-money purchase a player session carries: the amount of GC bought, the currency it is
 * paid in, the description shown by the platform, the price and the bundle it belongs to.
 */
internal sealed partial class PlayerSession
{
    /// <summary>The amount of GC bought, as a whole number.</summary>
    public string wvo;

    /// <summary>The currency the price is in.</summary>
    public string wvp;

    /// <summary>The description of the purchase.</summary>
    public string wvq;

    /// <summary>The price, in whole currency units with decimals.</summary>
    public string wvr;

    /// <summary>The bundle bought.</summary>
    public string wvs;
}
