/// <summary>
/// Exception that keeps a message and its inner cause, and puts a resolved header line and a blank
/// line before its stack trace.
/// </summary>
internal sealed class CoroutineFailure : System.Exception {
    public CoroutineFailure(string message, System.Exception innerException) : base(message, innerException) {
    }

    /// <summary>
    /// If the exception was never thrown, base.StackTrace is null and concatenates as empty,
    /// leaving just the header and two newlines.
    /// </summary>
    public override string StackTrace => StringResolver.ResolveString(85315499) + System.Environment.NewLine + System.Environment.NewLine + base.StackTrace;

    public override string ToString() => Message + System.Environment.NewLine + System.Environment.NewLine + StackTrace;
}
