/// <summary>
/// Named curve shapes, inverse and increasing, chosen by value for interpolation.
/// </summary>
public enum InterpollationCurve
{
    InverseLinear,
    InverseSine,
    InverseSquare,
    SharpInverseSquare,
    Linear,
    Square,
    FastIncrease
}
