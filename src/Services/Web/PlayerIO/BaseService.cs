/*
 * Base for request/reply services over a PlayerIO connection: subclasses build the outgoing
 * message in SetupMessage and read the reply in ParseData. A call builds the message, gets a
 * connection from the session, registers a handler for that message's type and sends. A reply of
 * the same type is parsed and then triggers the optional success callback; any other type is
 * handled as a server error. Every failure ends in OnConnectionDisconnect, which clears the
 * connection and queues logging and ServiceBehaviour.Failed on MainThreadCaller, passing a flag
 * for whether the link was still up.
 */
using System;
using PlayerIOClient;
using Svelto.ServiceLayer;
using UnityEngine;
using Application = UnityEngine.Application;

namespace Services.Web.PlayerIO
{
    public abstract class BaseService
    {
        /// <summary>
        /// Handed to ServiceBehaviour.Failed on every failure; subclasses set it.
        /// </summary>
        protected IServiceFailedAnswer _answer;

        protected ServiceBehaviour _serviceBehaviour;

        /// <summary>
        /// Runs after ParseData succeeds; when null, nothing runs.
        /// </summary>
        protected Action _onSuccessCallback;

        /// <summary>
        /// Type of the sent message; only a reply of this type counts as the answer.
        /// </summary>
        private String _messageType;

        private PlayerIoMessageRouter _connection;

        private Message _messageSetup;

        /// <summary>
        /// The cancel alternative does nothing, and the main behaviour is execute, so invoking it
        /// repeats the whole request.
        /// </summary>
        protected BaseService(Enum failedReason)
        {
            _serviceBehaviour = new ServiceBehaviour(failedReason);
            _serviceBehaviour.SetAlternativeBehaviourAsCancel(() => { }, StringResolver.ResolveString(85309124));
            _serviceBehaviour.MainBehaviour = execute;
        }

        protected BaseService(Enum failedReason, int timeOut)
        {
            _serviceBehaviour = new ServiceBehaviour(failedReason, timeOut);
            _serviceBehaviour.SetAlternativeBehaviourAsCancel(() => { }, StringResolver.ResolveString(85309124));
            _serviceBehaviour.MainBehaviour = execute;
        }

        /// <summary>
        /// Leaves _serviceBehaviour null, and every failure path uses it, so a subclass using this
        /// constructor must assign it.
        /// </summary>
        protected BaseService()
        { }

        public virtual void Execute()
        {
            execute();
        }

        private void execute()
        {
            // Runs outside the try below, so exceptions from SetupMessage reach the caller of
            // Execute.
            _messageSetup = SetupMessage();

            PlayerIOSession.GetInstance().EnsureConnection(setless =>
            {
                try
                {
                    _messageType = _messageSetup.Type;
                    _connection = setless;
                    // The handler is registered before sending, so a reply that arrives right
                    // after the send already has a handler.
                    _connection.RegisterHandlers(new[] { _messageType }, OnCallback);
                    _connection.SendWithCallback(_messageSetup, sendError =>
                    {
                        // A send error is reported as a disconnection with the link still up.
                        _serviceBehaviour.reasonID = ServiceReason.CLIENT_HAS_BEEN_DISCONNECTED;
                        OnConnectionDisconnect(sendError);
                    });
                }
                catch (Exception ex)
                {
                    // Any exception while registering or sending is treated as a badly set-up
                    // message and offers quitting.
                    _serviceBehaviour.reasonID = ServiceReason.MESSAGE_NOT_CORRECTLY_SETUP;
                    _serviceBehaviour.SetAlternativeBehaviourAsQuit(ApplicationQuitter.QuitApplication,
                                                                    StringResolver.ResolveString(85312683));
                    _connection = null;

                    OnServiceFailed(ex);
                }
            },
            OnPlayerIOError);
        }

        private void OnCallback(object setless, Message message)
        {
            // Any reply ends the exchange, whatever its type.
            _connection = null;
            if (message.Type == _messageType)
            {
                // TryCatch runs ParseData and then the success branch; if ParseData throws, the
                // last lambda reports DATA_CORRUPTED, while failures inside the success callback
                // are reported as SUCCESS_FUNCTION_FAILED.
                Svelto.ServiceLayer.ServiceTryCatch.TryCatch(this, () => ParseData(message), () =>
                {
                    if (_onSuccessCallback != null)
                        try
                        {
                            _onSuccessCallback();
                        }
                        catch (Exception ex)
                        {
                            _serviceBehaviour.reasonID = ServiceReason.SUCCESS_FUNCTION_FAILED;
                            _serviceBehaviour.SetAlternativeBehaviourAsQuit(() => { Application.Quit(); },
                                                                            StringResolver.ResolveString(85312683));
                            OnServiceFailed(ex);
                        }
                },
                ex =>
                {
                    _serviceBehaviour.reasonID = ServiceReason.DATA_CORRUPTED;
                    _serviceBehaviour.SetAlternativeBehaviourAsQuit(() => { Application.Quit(); },
                                                                    StringResolver.ResolveString(85312683));
                    OnServiceFailed(ex);
                });
            }
            else
            {
                // For error replies, the first string carries the server's reason.
                _serviceBehaviour.serverReason = message.GetString(0);

                switch (message.Type)
                {
                    // This type is handled as a server-side disconnection.
                    case string type when type == StringResolver.ResolveString(85315899):
                        OnConnectionDisconnect(new ServerException(message.GetString(0)));
                        break;
                    case string type when type == StringResolver.ResolveString(85315886):
                        // This type marks the session available again and turns the main behaviour
                        // into quitting, with no alternative.
                        PlayerIOSession.GetInstance().isAvailable = true;

                        _serviceBehaviour.MainBehaviour = ApplicationQuitter.QuitApplication;
                        _serviceBehaviour.mainText = StringResolver.ResolveString(85312683);
                        _serviceBehaviour.RemoveAlternativeBehaviour();

                        OnServiceFailed(new ServerException(message.GetString(0)));
                        break;
                    default:

                        _serviceBehaviour.SetAlternativeBehaviourAsQuit(ApplicationQuitter.QuitApplication,
                                                                        StringResolver.ResolveString(85312683));
                        _serviceBehaviour.reasonID = ServiceReason.DATA_CORRUPTED;
                        OnServiceFailed(new ServerException(message.GetString(0)));
                        break;
                }
            }
        }

        protected abstract Message SetupMessage();

        protected abstract void ParseData(Message m);

        void OnServiceFailed(Exception ex)
        {
            // Failures inside the service pass false for onLine, while disconnections pass true.
            OnConnectionDisconnect(ex, false);
        }

        void OnConnectionDisconnect(Exception ex)
        {
            OnConnectionDisconnect(ex, true);
        }

        void OnConnectionDisconnect(Exception ex, bool onLine)
        {
            _connection = null;
            // Logging and Failed run later through MainThreadCaller's queue rather than on the
            // calling thread.
            MainThreadCaller.Instance.PushAction
            (
                () =>
                {
                    Utility.Console.LogError(_serviceBehaviour.errorTitle + ":" + _serviceBehaviour.errorBody);
                    Utility.Console.LogError(ex.Message);
                    Utility.Console.LogError("Stack Trace" + ex.StackTrace);

                    _serviceBehaviour.Failed(ex, _answer, onLine);
                });
        }

        void OnPlayerIOError(Exception error, bool wasNormalRoomJoin)
        {
            _serviceBehaviour.reasonID = ServiceReason.IMPOSSIBLE_TO_JOIN_ROOM;
            // wasNormalRoomJoin becomes the onLine flag passed to Failed.
            OnConnectionDisconnect(error, wasNormalRoomJoin);
        }
    }
}
