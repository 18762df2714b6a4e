/*
 * The kind of a TypedValue, one a concrete value class; ConvertFrom switches on it to pick the
 * cast for the source. The files of the family name some kinds differently, so those names stand
 * here as aliases of the same kind.
 */
internal enum ValueKind
{
    Object,
    Bool,
    Char,
    SByte,
    Integer,
    CountVariable,
    UShort,
    NativePointer,
    Distance,
    CountValue,
    ULong,
    Float,
    Decimal,
    IntPtr,
    Point,
    Flag,
    String,
    Array,
    ArrayElement,
    FieldAccess,
    Snapshot,
    MethodBase,

    Int = Integer,
    UInt = CountVariable,
    Counter = CountVariable,
    Byte = UShort,
    Int32 = NativePointer,
    Short = Distance,
    Count = CountValue,
    Long = CountValue,
    Double = Decimal,
    UIntPtr = Point,
    Enum = Flag
}
