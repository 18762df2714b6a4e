/*
 * Runs an anti-cheat check over the PlayerIO session: it ensures a connection, registers a reply
 * handler, sends a request message and calls successCallback only when a reply's type matches the
 * request's type. Connection errors, send errors and error replies are logged as
 * ValidateEACException and never invoke the callback, and a reply with no type is ignored.
 */
using System;
using PlayerIOClient;
using UnityEngine;
using Console = Utility.Console;

/// <summary>Provides communication with server logic to verify and validate EasyAntiCheat installation</summary>
internal sealed class EacValidator
{
    public static void StartEacValidation(Client pioClient, Action successCallback)
    {
        Action copyCallback = successCallback;
        Console.Log(StringResolver.ResolveString(85251136));
        PlayerIOSession.GetInstance().EnsureConnection(
            (connection) =>
            {
                ConnectionReceptionist(connection, copyCallback);
            }, (pioError, b) =>
            {
                SimpleConnectionErrorHandler(pioError);
            }
        );
    }

    private static void ConnectionReceptionist(PlayerIoMessageRouter connection, Action copyCallback)
    {
        try
        {
            Console.Log(StringResolver.ResolveString(85251175));
            Message message = Message.Create(StringResolver.ResolveString(85251129), new object[0]);
            // The handler is registered before the send so that it is already in place when the
            // reply arrives, and it carries the caller's callback with it.
            connection.RegisterHandlers(new string[1] {message.Type}, (sender, theMessage) => ReceiveAndRectifyAnticheat3Response(sender, theMessage, copyCallback));
            connection.SendWithCallback(message, error =>
            {
                Console.LogError(StringResolver.ResolveString(85251266));
                Debug.LogException(
                    new ValidateEACException(StringResolver.ResolveString(85317567)));
            });
        }
        catch (Exception e)
        {
            Debug.LogException(new ValidateEACException(StringResolver.ResolveString(85315920), e));
        }
    }
    
    private static void SimpleConnectionErrorHandler(Exception error)
    {
        Debug.LogException(new ValidateEACException(StringResolver.ResolveString(85315963), error));
    }
    
    private static void ReceiveAndRectifyAnticheat3Response(object sender, Message theMessage, Action successCallback)
    {
        Console.Log(StringResolver.ResolveString(85251119));

        string type = theMessage.Type;
        if (type == null)
        {
            return;
        }

        if (type == StringResolver.ResolveString(85251129))
        {
            successCallback.Invoke();
        }
        else if (type == StringResolver.ResolveString(85315899) || type == StringResolver.ResolveString(85315886))
        {
            string error = theMessage.GetString(0);
            Debug.LogException(new ValidateEACException(error));
        }
    }
}
