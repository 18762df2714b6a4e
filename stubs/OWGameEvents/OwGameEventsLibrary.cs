/* Stand-in for the overlay client's native game-events library (owgame_events), which ships with
   the overlay client and not with these scripts: plain. There is no overlay here, so no session
   handle is ever opened and what is sent to one goes nowhere. */
using System;

namespace OWGameEvents
{
    internal static class OwGameEventsLibrary
    {
        internal static void Close(IntPtr handle)
        {
        }

        internal static void TriggerEvent(IntPtr handle, string name, string data)
        {
        }

        internal static void BeginInfoTransaction(IntPtr handle)
        {
        }

        internal static void CommitInfoTransaction(IntPtr handle)
        {
        }

        internal static void SetInfoKey(IntPtr handle, string key, string eventType, string info)
        {
        }
    }
}
