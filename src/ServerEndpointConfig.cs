/*
 * Works out the game server host once and caches it. A value given after a marker command-line
 * argument wins, then the first line of a config file under the application data path, then a
 * built-in default. A host read from the file can be cut at a marker and resolved through DNS to
 * an IPv4 address.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

internal sealed class ServerEndpointConfig
{
    public int GamePort = 8084;

    public int LobbyPort = 50005;

    public string DefaultHost = StringResolver.ResolveString(85279333);

    private string configDirectory = Application.dataPath + StringResolver.ResolveString(85313698);

    private string hostAddress;

    public string GetHostAddress()
    {
        // The result is cached once it is non-null; a null result lets the next call scan again.
        if (hostAddress == null)
        {
            bool flag = false;
            string[] commandLineArgs = Environment.GetCommandLineArgs();
            for (int i = 0; i < commandLineArgs.Length; i++)
            {
                // The argument after the marker is taken. If the marker is the last argument,
                // nothing follows, so hostAddress stays null and null is returned.
                if (flag)
                {
                    Utility.Console.Log(StringResolver.ResolveString(85279253) + commandLineArgs[i]);
                    hostAddress = commandLineArgs[i];
                    break;
                }
                if (commandLineArgs[i].CompareTo(StringResolver.ResolveString(85279275)) == 0)
                {
                    flag = true;
                }
            }
            // The file is consulted only when no marker argument was found at all.
            if (!flag)
            {
                if (!File.Exists(configDirectory + StringResolver.ResolveString(85279451)))
                {
                    hostAddress = StringResolver.ResolveString(85279434);
                }
                else
                {
                    hostAddress = this.ReadHostFromFile(configDirectory + StringResolver.ResolveString(85279451));
                }
            }
        }
        return hostAddress;
    }

    private string ReadHostFromFile(string a)
    {
        string result;
        try
        {
            using (FileStream fileStream = new FileStream(a, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (StreamReader streamReader = new StreamReader(fileStream))
                {
                    // Only the first line counts, and everything from the first occurrence of the
                    // cut marker onward is removed. An empty file gives a null line, whose IndexOf
                    // throws, so the catch below returns the default.
                    string text = streamReader.ReadLine();
                    int num = text.IndexOf(StringResolver.ResolveString(85318725));
                    if (num != -1)
                    {
                        text = text.Remove(num);
                    }
                    if (text.Contains(StringResolver.ResolveString(85279482)))
                    {
                        result = this.ResolveIPv4(text);
                    }
                    else
                    {
                        result = text;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure to open, read or resolve is logged and replaced by the same default used
            // when the file does not exist.
            Utility.Console.LogError(ex.ToString());
            result = StringResolver.ResolveString(85279434);
        }
        return result;
    }

    public string ResolveIPv4(string a)
    {
        try
        {
            // Returns the first InterNetwork (IPv4) address found. An IPv6-only host or a failed
            // lookup gives an empty string.
            IPHostEntry hostEntry = Dns.GetHostEntry(a);
            IPAddress[] addressList = hostEntry.AddressList;
            for (int i = 0; i < addressList.Length; i++)
            {
                IPAddress iPAddress = addressList[i];
                if (iPAddress.AddressFamily == AddressFamily.InterNetwork)
                {
                    return iPAddress.ToString();
                }
            }
        }
        catch
        {
            Utility.Console.Log(StringResolver.ResolveString(85279473));
            return string.Empty;
        }
        return string.Empty;
    }
}
