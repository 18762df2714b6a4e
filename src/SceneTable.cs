/*
 * The scenes the engine plays, keyed by the names the code loads them by: each entry builds the
 * scene's root objects and just the components that the code looks up or is handed on them.
 * Starts maps the host's scene arguments to those names.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SceneTable
{
    public static readonly Dictionary<string, string> Starts = new Dictionary<string, string>();

    public static void Register()
    {
    }
}
