/*
 * Paths of the files the client keeps on disk: the folder of the saved profile pictures and the
 * file of one picture in it.
 */
using System.IO;
using UnityEngine;

internal static class SystemPath
{
    public static string GetPictureFolder()
    {
        return Path.Combine(Application.persistentDataPath, "Pictures");
    }

    public static string GetProfilePictureFilepath(string pictureId)
    {
        return Path.Combine(GetPictureFolder(), pictureId + ".png");
    }
}
