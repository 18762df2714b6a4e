/*
 * Request contracts of the player's social settings on the social server: loading them (a table
 * of named values) and saving a new table.
 */
using System.Collections.Generic;
using Svelto.ServiceLayer;

internal interface ILoadSocialSettingsRequest : IAnswerOnComplete<Dictionary<string, object>>, IServiceRequest
{
}

internal interface ISocialSettingsRequest : IServiceRequest<Dictionary<string, object>>, IAnswerOnComplete
{
}

/// <summary>
/// The time-out the settings requests to the relay server are made with: none.
/// </summary>
internal static class ServerType
{
    public const int RelayServer = 0;
}
