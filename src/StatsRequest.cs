/// <summary>
/// Answers synchronously from session state. Execute copies SessionState2.pointsLookup into a new
/// dictionary, so changes made by the receiver do not reach the session's table. It then passes the
/// copy to the success callback, if one is set.
/// </summary>
internal sealed class StatsRequest : Svelto.ServiceLayer.IAnswerOnComplete<PointsLookupHolder>, IRequestable, Svelto.ServiceLayer.IServiceRequest
{
    public Svelto.ServiceLayer.IServiceRequest SetAnswer(Svelto.ServiceLayer.IServiceAnswer<PointsLookupHolder> answer)
    {
        serviceAnswer = answer;
        return this;
    }

    public void Execute()
    {
        PointsLookupHolder ack = new PointsLookupHolder();
        // When the session table is null, the holder is sent with pointsLookup left at its
        // default.
        if (SessionState2.pointsLookup != null)
        {
            ack.pointsLookup = new System.Collections.Generic.Dictionary<uint, uint>(SessionState2.pointsLookup);
        }
        if (serviceAnswer != null && serviceAnswer.succeed != null)
        {
            serviceAnswer.succeed(ack);
        }
    }

    Svelto.ServiceLayer.IServiceAnswer<PointsLookupHolder> serviceAnswer;
}
