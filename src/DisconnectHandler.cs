/*
 * Takes the input payload a ForwardToHandlerCommand forwards to it.
 */
internal interface DisconnectHandler
{
    void ReceiveInput(CommandPayload payload);
}
