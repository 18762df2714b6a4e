/*
 * The text table of the server operation codes: row i holds the localisation keys of code i, its
 * title key (column 0) and its body key (column 1), each made from the code's name.
 */
using System;

internal sealed class LocalizationTable : LocalizedStringTable<LocalizationTable>
{
    public LocalizationTable()
    {
        string[,] entries = new string[(int)ServerOperationCode.LENGTH_IS_THE_LAST_ONE, 2];
        foreach (ServerOperationCode code in Enum.GetValues(typeof(ServerOperationCode)))
        {
            if (code < ServerOperationCode.LENGTH_IS_THE_LAST_ONE)
            {
                entries[(int)code, 0] = code + "_TITLE";
                entries[(int)code, 1] = code + "_BODY";
            }
        }
        Init(entries);
    }
}
