/*
 * Clears the stored platoon war status in SessionState2, then reports success to the answer if one
 * with a succeed handler was set.
 */
using ExitGames.Client.Photon;
using Svelto.ServiceLayer;

sealed class ClearEffectRequest : IExecutableRequest, IAnswerOnComplete, IServiceRequest
{
    IServiceAnswer _answer;

    public IServiceRequest SetAnswer(IServiceAnswer answer)
    {
        _answer = answer;

        return this;
    }

    public void Execute()
    {
        SessionState2.platoonWarStatus = null;

        if (_answer != null && _answer.succeed != null)
            _answer.succeed();
    }
}
