/* Stand-in for PlayerIO's callback and event delegate types. */
namespace PlayerIOClient
{
    public delegate void Callback();

    public delegate void Callback<T>(T value);

    public delegate void MessageReceivedEventHandler(object sender, Message e);

    public delegate void DisconnectEventHandler(object sender, string message);
}
