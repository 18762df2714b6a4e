/*
 * Reports whether any process with the given name is running and has not exited, comparing names
 * exactly.
 */
using System;
using System.Diagnostics;

internal sealed class ProcessChecker
{
    public static bool IsProcessRunning(string processName)
    {
        try
        {
            Process[] processes = Process.GetProcesses();
            try
            {
                foreach (Process p in processes)
                {
                    if (p.ProcessName == processName && p.HasExited == false)
                    {
                        return true;
                    }
                }
                return false;
            }
            finally
            {
                // Every Process object returned is disposed, whether the loop returned early on a
                // match or finished without one.
                foreach (Process p in processes)
                {
                    p.Dispose();
                }
            }
        }
        catch (Exception e)
        {
            Utility.Console.Log(StringResolver.ResolveString(85232063) + e.Message);
            // Any exception is logged and reported as the process running, so a failed check gives
            // true.
            return true;
        }
    }
}
