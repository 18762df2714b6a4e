/*
 * The Steam login panel of the login scene: Show shows or hides it in place of the user name and
 * password form, and LinkWithSteam links the account just logged in with to the Steam user through
 * the account service, answering linked, already linked, or the error.
 */
using System;
using GameServers;
using Steamworks;
using UnityEngine;

public sealed class SteamLogin : MonoBehaviour
{
    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    public void LinkWithSteam(string username, string password, Action onLinked, Action onAlreadyLinked, Action<Exception> onFailed)
    {
        bool linked;
        try
        {
            linked = AuthServer.LinkSteam(username, password, SteamUser.GetSteamID().m_SteamID);
        }
        catch (Exception e)
        {
            onFailed(e);
            return;
        }
        if (linked)
        {
            onLinked();
        }
        else
        {
            onAlreadyLinked();
        }
    }
}
