using System;
using System.Diagnostics;

internal sealed class ProcessChecker
{
    public static bool IsProcessRunning(string processName)
    {
        try
        {
            Process[] processes = Process.GetProcesses();
            foreach (Process p in processes)
            {
                if (p.HasExited == false && p.ProcessName == processName)
                {
                    return true;
                }
            }
            return false;
        }
        catch (Exception e)
        {
            Utility.Console.Log(StringResolver.ResolveString(85232063) + e.Message);
            return true;
        }
    }
}
