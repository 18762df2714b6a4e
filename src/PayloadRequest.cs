/*
 * Returns a SelectionPayload without contacting anything. Inject stores the payload, SetAnswer
 * stores the answer, and Execute passes the payload to succeed. The payload is null if Inject
 * never ran.
 */
using Svelto.ServiceLayer;

internal sealed class PayloadRequest : IServiceRequest<SelectionPayload>, IInjectablePayload, IServiceRequest
{
    private SelectionPayload _payload;
    private IServiceAnswer<SelectionPayload> _answer;

    public PayloadRequest()
    {
        _payload = null;
    }

    public void Inject(SelectionPayload payload)
    {
        _payload = payload;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<SelectionPayload> answer)
    {
        _answer = answer;
        return this;
    }

    public void Execute()
    {
        if (_answer != null && _answer.succeed != null)
            _answer.succeed(_payload);
    }
}
