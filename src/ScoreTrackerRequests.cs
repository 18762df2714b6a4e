/*
 * The request contracts that RelationRequestFactory (the practice battle's request factory) maps
 * to the Photon requests serving them: the robot selection error report (IRobotSelectionErrorRequest), the robot
 * selection (IInjectableRequest, with the selected robot as RobotSelectionInput), and the start
 * and end of a single player battle.
 */
using Svelto.ServiceLayer;

internal interface IRobotSelectionErrorRequest : IServiceRequest, IAnswerOnComplete
{
}

internal interface IInjectableRequest : IServiceRequest<RobotSelectionInput>, IAnswerOnComplete
{
}

internal interface ISinglePlayerRequest : IServiceRequest<float>, IAnswerOnComplete
{
}

internal interface IRequestAnswer : IServiceRequest, IAnswerOnComplete
{
}

/// <summary>The robot a robot selection names: its name and whether it is a custom robot.</summary>
internal sealed class RobotSelectionInput
{
    public string robotName;
    public bool isCustomRobot;
}
