/*
 * Loads a garage robot's machine model and caches it per key in SessionState2.GarageSlots. Inject
 * sets the key, and Execute answers straight from the cache when that slot already holds a model,
 * otherwise it runs the base server request. ParseData stores the reply in the cache and hands
 * OnSuccess to the base as its completion callback, and OnSuccess then builds the answer from the
 * cache.
 */
using Svelto.ServiceLayer;
using Services.Web.PlayerIO;
using PlayerIOClient;
using Mothership;

internal sealed class LoadGarageMachineService : BaseService, IServiceRequest<uint>, IAnswerOnComplete<MachineSpec2>, ILoadMachineService, IServiceRequest
{
	private uint _robotClass;

	public LoadGarageMachineService()
		: base(ServerOperationCode.LOAD_MACHINE)
	{
	}

	public IServiceRequest SetAnswer(IServiceAnswer<MachineSpec2> answer)
	{
		_answer = answer;
		return this;
	}

	public void Inject(uint parameter)
	{
		_robotClass = parameter;
	}

	public override void Execute()
	{
		// A slot that exists but has no model still goes to the server.
		if (!SessionState2.GarageSlots.ContainsKey(_robotClass) || SessionState2.GarageSlots[_robotClass].machineModel == null)
		{
			base.Execute();
			return;
		}
		IServiceAnswer<MachineSpec2> serviceAnswer = _answer as IServiceAnswer<MachineSpec2>;
		OnSuccess(serviceAnswer);
	}

	protected override Message SetupMessage()
	{
		Message result = Message.Create(StringResolver.ResolveString(85248850), new object[0]);
		result.Add(_robotClass);
		return result;
	}

	private void OnSuccess(IServiceAnswer<MachineSpec2> answer)
	{
		if (answer != null && answer.succeed != null)
		{
			MachineSpec2 obj = new MachineSpec2();
			obj.Id = _robotClass;
			obj.Model = new MachineModel(SessionState2.GarageSlots[_robotClass].machineModel);
			answer.succeed(obj);
		}
	}

	protected override void ParseData(Message message)
	{
		// Reply layout: index 0 is the slot key, 1 the model bytes, and 2 the robot class as an
		// int; a missing slot is created before it is filled.
		uint uInt = message.GetUInt(0u);
		byte[] byteArray = message.GetByteArray(1u);
		MachineModel machineModel = new MachineModel(byteArray);
		if (!SessionState2.GarageSlots.ContainsKey(uInt))
		{
			SessionState2.GarageSlots.Add(uInt, new GarageSlotData());
		}
		SessionState2.GarageSlots[uInt].machineModel = machineModel;
		SessionState2.GarageSlots[uInt].roboclass = (RobotClass)message.GetInt(2u);
		_onSuccessCallback = OnSuccess;
	}

	private void OnSuccess()
	{
		IServiceAnswer<MachineSpec2> answer = _answer as IServiceAnswer<MachineSpec2>;
		OnSuccess(answer);
	}
}
