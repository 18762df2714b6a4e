using Svelto.ServiceLayer;

internal sealed class RelationRequestFactory : ServiceRequestFactory, IScoreTracker {
    public RelationRequestFactory() {
        AddRelation<are, zv>();
        AddRelation<ald, rq, bqm>();
        AddRelation<pg, azn>();
        AddRelation<ISinglePlayerRequest, SinglePlayerStartRequest, float>();
    }
}
