/*
 * Serializable pair of a hash string and its file size.
 */
using System;
using UnityEngine;
[Serializable]
public struct HashInfo
{
    public string hash;
    public int fileSize;
    public HashInfo(string Hash, int FileSize)
    {
        this.hash = Hash;
        this.fileSize = FileSize;
    }
}
