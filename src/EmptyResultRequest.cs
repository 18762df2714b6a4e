/*
 * Answers a selection request at once with a new, default SelectionPayload and never reports
 * failure.
 */
using Svelto.ServiceLayer;

class EmptyResultRequest : IAnswerOnComplete<SelectionPayload>, ILoadRobotSelectionRequest, IServiceRequest
{
    IServiceAnswer<SelectionPayload> answer;
    public IServiceRequest SetAnswer(IServiceAnswer<SelectionPayload> answer)
    {
        this.answer = answer;
        return this;
    }

    public void Execute()
    {
        var stateData = new SelectionPayload();

        // With no answer or no succeed handler set, Execute does nothing.
        if (answer != null && answer.succeed != null)
        {
            answer.succeed(stateData);
        }
    }
}
