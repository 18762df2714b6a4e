/* Stand-in of the message router of the game's services room: a table from message type to the
   handler that answers it. A handler reads the request and returns the values of the reply, which
   goes back under the request's type. The caller's session id, the last value of each request,
   is taken off before the handler runs and put back at the end of the reply. An unknown type, or
   a handler that fails, gets the error reply the code handles: another type, with the error text
   first. */
using System;
using System.Collections.Generic;
using PlayerIOClient;

namespace GameServers
{
    /* One request as a handler sees it. */
    internal sealed class ServiceCall
    {
        internal ServiceCall(string userId, Message request)
        {
            User = PlayerIOServer.User(userId);
            Request = request;
        }

        internal UserStore User { get; private set; }

        internal Message Request { get; private set; }
    }

    internal delegate object[] ServiceHandler(ServiceCall call);

    internal static class MessageRouter
    {
        static readonly Dictionary<string, ServiceHandler> handlers = new Dictionary<string, ServiceHandler>();

        static MessageRouter()
        {
            LoginServices.Register();
            GameDataServices.Register();
            PlayerServices.Register();
            ShopServices.Register();
            LoadingServices.Register();
            ProgressionServices.Register();
            GarageServices.Register();
            FavoritesServices.Register();
            MatchServices.Register();
        }

        internal static readonly string ErrorType = StringResolver.ResolveString(85315899);

        internal static void Add(string type, ServiceHandler handler)
        {
            handlers.Add(type, handler);
        }

        internal static void Add(int typeId, ServiceHandler handler)
        {
            Add(StringResolver.ResolveString(typeId), handler);
        }

        internal static Message Handle(string userId, Message message)
        {
            uint count = message.Count;
            string sessionId = null;
            if (count > 0 && message[count - 1] is string)
            {
                sessionId = (string)message[count - 1];
                count--;
            }
            Message request = new Message(message.Type);
            for (uint i = 0; i < count; i++)
            {
                request.Add(message[i]);
            }

            Message reply;
            ServiceHandler handler;
            if (!handlers.TryGetValue(request.Type, out handler))
            {
                reply = new Message(ErrorType, "Unknown message type: " + request.Type);
            }
            else
            {
                try
                {
                    reply = new Message(request.Type, handler(new ServiceCall(userId, request)));
                }
                catch (Exception e)
                {
                    reply = new Message(ErrorType, request.Type + ": " + e.Message);
                }
            }
            if (sessionId != null)
            {
                reply.Add(sessionId);
            }
            return reply;
        }
    }
}
