/*
 * Sends an encrypted Photon operation with code 10 and no parameters, and on a response calls
 * succeed on the answer given to SetAnswer.
 */
using log4net;
using Svelto.ServiceLayer;

internal sealed class RobotSelectionErrorRequest : PhotonServiceRequest, IRobotSelectionErrorRequest, IAnswerOnComplete, IServiceRequest
{
	public RobotSelectionErrorRequest() : base(ServerOperationCode.ROBOT_SELECTION_ERROR, 0) { }

	protected override bool IsEncrypted() { return true; }
	protected override byte GetOperationCode() { return 10; }

	protected override void OnResponse(ExitGames.Client.Photon.OperationResponse response)
	{
		// SetAnswer must have supplied a non-null answer before the response, since it is used
		// without a null check.
		var answer = failureAnswer as IServiceAnswer;
		answer.succeed ();
	}

	protected override ExitGames.Client.Photon.OperationRequest CreateRequest()
	{
		return new ExitGames.Client.Photon.OperationRequest() {
			OperationCode = GetOperationCode()
		};
   	}

	public IServiceRequest SetAnswer(IServiceAnswer answer)
	{
		failureAnswer = answer;
		return this;
	}
}
