/*
 * Binding to the native game-events library of the overlay client: a session handle, events with a
 * name and a data text, and transactions of info keys. The native library ships with the overlay
 * client, not with these scripts, so these calls only work where it is installed.
 */
using System;
using System.Runtime.InteropServices;

namespace OWGameEvents
{
    internal static class OwGameEventsDllWrapper
    {
        const string Library = "owgame_events";

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal struct OwGameEvent
        {
            [MarshalAs(UnmanagedType.LPStr)]
            string name;

            [MarshalAs(UnmanagedType.LPStr)]
            string data;

            public void SetName(string value)
            {
                name = value;
            }

            public void SetData(string value)
            {
                data = value;
            }
        }

        [DllImport(Library)]
        internal static extern void owgame_events_close(IntPtr handle);

        [DllImport(Library)]
        internal static extern void owgame_events_trigger_event(IntPtr handle, ref OwGameEvent gameEvent);

        [DllImport(Library)]
        internal static extern void owgame_events_begin_info_transaction(IntPtr handle);

        [DllImport(Library)]
        internal static extern void owgame_events_commit_info_transaction(IntPtr handle);

        [DllImport(Library, CharSet = CharSet.Ansi)]
        internal static extern void owgame_events_set_info_key(IntPtr handle, string key, string eventType, uint length, string info);
    }
}
