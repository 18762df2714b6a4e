/*
 * The request for the robots of the players in the battle, by player name.
 */
using Svelto.DataStructures;
using Svelto.ServiceLayer;

internal interface InventoryRequest : IAnswerOnComplete<ReadOnlyDictionary<string, RobotSaveData>>, IServiceRequest
{
}
