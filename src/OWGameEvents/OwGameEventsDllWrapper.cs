/*
 * Binding to the native game-events library of the overlay client: a session handle, events with a
 * name and a data text, and transactions of info keys. The native library ships with the overlay
 * client, not with these scripts; here the calls go to its stand-in.
 */
using System;
using System.Runtime.InteropServices;

namespace OWGameEvents
{
    internal static class OwGameEventsDllWrapper
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal struct OwGameEvent
        {
            [MarshalAs(UnmanagedType.LPStr)]
            string name;

            [MarshalAs(UnmanagedType.LPStr)]
            string data;

            public string Name
            {
                get { return name; }
            }

            public string Data
            {
                get { return data; }
            }

            public void SetName(string value)
            {
                name = value;
            }

            public void SetData(string value)
            {
                data = value;
            }
        }

        internal static void owgame_events_close(IntPtr handle)
        {
            OwGameEventsLibrary.Close(handle);
        }

        internal static void owgame_events_trigger_event(IntPtr handle, ref OwGameEvent gameEvent)
        {
            OwGameEventsLibrary.TriggerEvent(handle, gameEvent.Name, gameEvent.Data);
        }

        internal static void owgame_events_begin_info_transaction(IntPtr handle)
        {
            OwGameEventsLibrary.BeginInfoTransaction(handle);
        }

        internal static void owgame_events_commit_info_transaction(IntPtr handle)
        {
            OwGameEventsLibrary.CommitInfoTransaction(handle);
        }

        internal static void owgame_events_set_info_key(IntPtr handle, string key, string eventType, uint length, string info)
        {
            OwGameEventsLibrary.SetInfoKey(handle, key, eventType, info);
        }
    }
}
