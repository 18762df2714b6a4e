/*
 * The rest of StringTable's loader: MoveNext downloads the balance table (a JSON object) from the
 * table's address and makes it the lookup table. When the download fails the failure is reported
 * and the lookups keep to the default table, so loading still counts as done; only a downloaded
 * text that is no JSON object counts as a failed load.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MiniJSON;
using UnityEngine;

internal static partial class StringTable
{
    private sealed partial class LoadRoutine
    {
        public bool MoveNext()
        {
            switch (state)
            {
                case 0:
                    url = idString;
                    request = new WWW(url);
                    current = request;
                    state = 1;
                    return true;
                case 1:
                    state = -1;
                    if (string.IsNullOrEmpty(request.error))
                    {
                        text = Encoding.UTF8.GetString(request.bytes);
                        lookupTable = Json.Deserialize(text) as Dictionary<string, object>;
                        if (lookupTable == null)
                        {
                            loadException = new FormatException(url);
                        }
                    }
                    else
                    {
                        lastUrl = url;
                        lastException = new Exception(request.error);
                        ErrorReporter.Log(lastUrl, lastException.Message, null, null);
                    }
                    finishedCallback(loadException == null);
                    return false;
            }
            return false;
        }
    }
}
