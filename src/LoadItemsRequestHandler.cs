/*
 * Copies the injected progress data's item map into session state, then reports success; Inject
 * must run before Execute.
 */
using System.Collections.Generic;
using Svelto.ServiceLayer;

internal sealed class LoadItemsRequestHandler : IAnswerOnComplete<bool>, IServiceRequest<ProgressData>, IRemoteRequest, IServiceRequest
{
    private IServiceAnswer<bool> _answer;
    private ProgressData _data;

    public void Inject(ProgressData data)
    {
        _data = data;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<bool> answer)
    {
        _answer = answer;
        return this;
    }

    public void Execute()
    {
        // The dictionary constructor copies the entries, so later changes to _data.Items leave the
        // session copy unchanged.
        SessionState2.LoadedItems = new Dictionary<uint, uint>(_data.Items);

        // Success is reported only when an answer with a succeed callback was set.
        if (_answer != null && _answer.succeed != null)
            _answer.succeed(true);
    }
}
