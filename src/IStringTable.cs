/*
 * Text lookup loaded from a two-dimensional table and a reason list, returning a title, body and
 * reason for each enum code.
 */
using System;

public interface IStringTable
{
    void Init(string[,] table);

    void InitReasons(string[] reason);

    string GetTitle(Enum code);

    string GetBody(Enum code);

    string GetReason(Enum code);
}
