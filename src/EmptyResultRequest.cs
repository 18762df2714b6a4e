using Svelto.ServiceLayer;

class EmptyResultRequest : IAnswerOnComplete<SelectionPayload>, boe, IServiceRequest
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

        if (answer != null && answer.succeed != null)
        {
            answer.succeed(stateData);
        }
    }
}
