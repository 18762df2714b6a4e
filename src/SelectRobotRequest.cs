/*
 * Sends a robot selection to the server as encrypted Photon operation 11. Inject stores the robot
 * name and the custom flag, and CreateRequest puts them under parameter keys 2 and 7. Any
 * response calls succeed on the stored answer without reading the response.
 */
using System.Collections.Generic;

using ExitGames.Client.Photon;
using Svelto.ServiceLayer;

sealed class SelectRobotRequest : PhotonServiceRequest, IServiceRequest<RobotSelectionInput>, IInjectableRequest, IAnswerOnComplete
{
    string _robotName;
    bool _isCustomRobot;

    /// <summary>
    /// The error code and 0 go to the base request.
    /// </summary>
    public SelectRobotRequest() : base(ServerOperationCode.ROBOT_SELECTION_ERROR, 0)
    {}

    protected override bool IsEncrypted()
    {
        return true;
    }

    public void Inject(RobotSelectionInput input)
    {
        _robotName = input.robotName;
        _isCustomRobot = input.isCustomRobot;
    }

    protected override byte GetOperationCode()
    {
        return 11;
    }

    protected override void OnResponse(OperationResponse response)
    {
        IServiceAnswer answer = failureAnswer as IServiceAnswer;

        // The response content is not inspected; any response counts as success.
        answer.succeed();
    }

    protected override OperationRequest CreateRequest()
    {
        OperationRequest request = new OperationRequest();

        request.OperationCode = GetOperationCode();

        Dictionary<byte, object> parameters = new Dictionary<byte, object>();
        parameters.Add(2, _robotName);
        parameters.Add(7, _isCustomRobot);

        request.Parameters = parameters;

        return request;
    }

    public IServiceRequest SetAnswer(IServiceAnswer answer)
    {
        // The answer is stored in the base class's failureAnswer field, which OnResponse reads, so
        // SetAnswer must be called before a response arrives.
        failureAnswer = answer;

        return this;
    }
}
