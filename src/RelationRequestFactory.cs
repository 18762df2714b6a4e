/*
 * Registers which concrete request class the factory creates for each request interface, some with
 * a third type argument.
 */
using Svelto.ServiceLayer;

internal sealed class RelationRequestFactory : ServiceRequestFactory, IScoreTracker {
    public RelationRequestFactory() {
        AddRelation<IRobotSelectionErrorRequest, RobotSelectionErrorRequest>();
        AddRelation<IInjectableRequest, SelectRobotRequest, RobotSelectionInput>();
        AddRelation<IRequestAnswer, SinglePlayerEndRequest>();
        AddRelation<ISinglePlayerRequest, SinglePlayerStartRequest, float>();
    }
}
