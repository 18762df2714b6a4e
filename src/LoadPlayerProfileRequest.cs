/*
 * Request contract of the battle's player profile (tower income rates, kill bonuses and the
 * rate multiplier window): its answer receives a PlayerProfile. Served by LoadRespawnTimeRequest.
 */
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal interface LoadPlayerProfileRequest : IAnswerOnComplete<PlayerProfile>, IServiceRequest, ITask
{
    new void Execute();
}
