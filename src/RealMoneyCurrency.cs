/// <summary>
/// Real-money currency codes, with USD as zero, for priced purchases.
/// </summary>
public enum RealMoneyCurrency
{
    USD,
    GBP,
    EUR,
    RUB,
    YEN,
    PLN
}
