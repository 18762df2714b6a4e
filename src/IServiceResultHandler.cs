/*
 * The request for the fusion towers' upgrade data.
 */
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal interface IServiceResultHandler : IAnswerOnComplete<FusionTowersData>, IServiceRequest, ITask
{
}
