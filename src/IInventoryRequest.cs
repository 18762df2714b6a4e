/*
 * Loads the player's cube inventory: the count of each cube type id.
 */
using System.Collections.Generic;
using Svelto.ServiceLayer;

internal interface IInventoryRequest : IAnswerOnComplete<Dictionary<uint, uint>>, IServiceRequest
{
}
