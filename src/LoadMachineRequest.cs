/*
 * Loads a robot model for the player or the opponent, chosen by SessionState2.ownRobotShown.
 * Execute first checks the matching session cache: eee for the player, eed for the opponent. On a
 * hit it answers from the cache and completes with no server call; otherwise base.Execute sends
 * the message built by SetupMessage. ParseData writes the reply into the cache chosen by the
 * reply's own isMe flag and assigns CallLoadMachine to the inherited _onSuccessCallback. It then
 * marks the task done, and CallLoadMachine, when invoked, answers from that cache. Completion
 * handlers always receive true.
 */
using System;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal sealed class LoadMachineRequest : BaseService, IAnswerOnComplete<LoadedMachine>, ILoadMachineRequest, IServiceRequest, IAbstractTask, ITask
{
	private Action<bool> onComplete;
	private bool _isDone;
	private float _progress;

	public LoadMachineRequest() : base(ServerOperationCode.LOAD_MACHINE)
	{
	}

	public bool isDone { get { return _isDone; } }
	void SetIsDone(bool isDone) { _isDone = isDone; }

	public float progress { get { return _progress; } }
	void SetProgress(float progress) { _progress = progress; }

	public IServiceRequest SetAnswer(IServiceAnswer<LoadedMachine> pAnswer)
	{
		// Stored in the inherited untyped _answer field; it is cast back to
		// IServiceAnswer<LoadedMachine> wherever it is used.
		_answer = pAnswer;

		return this;
	}

	public override void Execute()
	{
		if (SessionState2.ownRobotShown)
		{
			// Only the first ID is checked. The server is asked when the ID array is null, the ID
			// is not cached, or the cached entry has no model; short-circuiting keeps the null
			// array from being indexed.
			if (SessionState2.playerRobotIds == null
				|| !SessionState2.eee.ContainsKey(SessionState2.playerRobotIds[0])
				|| SessionState2.eee[SessionState2.playerRobotIds[0]].machineModel == null)
			{
				base.Execute();
			}
			else
			{
				// Cache hit: the answer and completion both happen synchronously inside Execute.
				SendCachedMachine(_answer as IServiceAnswer<LoadedMachine>);
				onCompleteCallback();
			}
		}
		else if (SessionState2.opponentRobotIds == null
			|| !SessionState2.eed.ContainsKey(SessionState2.opponentRobotIds[0])
			|| SessionState2.eed[SessionState2.opponentRobotIds[0]].machineModel == null)
		{
			base.Execute();
		}
		else
		{
			SendCachedMachine(_answer as IServiceAnswer<LoadedMachine>);
			onCompleteCallback();
		}
	}

	protected override PlayerIOClient.Message SetupMessage()
	{
		// The message type is a resolved string, and the message carries no arguments.
		return PlayerIOClient.Message.Create(StringResolver.ResolveString(85249744), new object[0]);
	}

	void SendCachedMachine(IServiceAnswer<LoadedMachine> answer)
	{
		// With no answer or no succeed handler, nothing is sent, but callers still complete the
		// task.
		if (answer != null && answer.succeed != null)
		{
			var result = new LoadedMachine();
			// Each ID defaults to 0 when its array is null; only the side being shown is looked up
			// below.
			uint robotIDOpponent = 0;
			uint robotIDMe = 0;
			if (SessionState2.opponentRobotIds != null)
				robotIDOpponent = SessionState2.opponentRobotIds[0];
			if (SessionState2.playerRobotIds != null)
				robotIDMe = SessionState2.playerRobotIds[0];

			// isOpponent is simply the inverse of ownRobotShown.
			result.isOpponent = !SessionState2.ownRobotShown;

			if (SessionState2.ownRobotShown)
			{
				result.robotId = robotIDMe;
				result.model = new MachineModel(SessionState2.eee[robotIDMe].machineModel);
				result.robotTier = SessionState2.eee[robotIDMe].robotTier;
				result.cubeCount = SessionState2.eee[robotIDMe].cubesNumber;
				result.armourTier = SessionState2.eee[robotIDMe].robotArmourTier;
				result.weaponCategory = SessionState2.eee[robotIDMe].weaponCategory;
				result.robotClass = SessionState2.eee[robotIDMe].roboclass;
			}
			else
			{
				result.robotId = robotIDOpponent;
				result.model = new MachineModel(SessionState2.eed[robotIDOpponent].machineModel);
				result.robotTier = SessionState2.eed[robotIDOpponent].robotTier;
				result.cubeCount = SessionState2.eed[robotIDOpponent].cubesNumber;
				result.armourTier = SessionState2.eed[robotIDOpponent].robotArmourTier;
				result.weaponCategory = SessionState2.eed[robotIDOpponent].weaponCategory;
				result.robotClass = SessionState2.eed[robotIDOpponent].roboclass;
			}

			answer.succeed(result);
		}
	}

	protected override void ParseData(PlayerIOClient.Message message)
	{
		// The reply is read by position: 0 robot ID, 1 isMe, 2 cube bytes, 3 tier, 4 cube count, 5
		// armour tier, 6 weapon category (uint), 7 robot class (int).
		var robotID = message.GetUInt(0);
		var isMe = message.GetBoolean(1);
		var cubes = message.GetByteArray(2);
		var tier = message.GetUInt(3);
		var cubesNumber = message.GetUInt(4);
		var robotArmourTier = message.GetUInt(5);
		var weaponCategory = (WeaponCategory)message.GetUInt(6);
		var robotClass = (RobotClass)message.GetInt(7);
		var machineModel = new MachineModel(cubes);

		if (isMe)
		{
			// The array is created with length 1 if missing; only slot 0 is ever written.
			if (SessionState2.playerRobotIds == null)
				SessionState2.playerRobotIds = new uint[1];
			SessionState2.playerRobotIds[0] = robotID;

			// A new entry is created on first sight; an existing entry has its fields overwritten.
			if (!SessionState2.eee.ContainsKey(robotID))
				SessionState2.eee.Add(robotID, new GarageSlotData());

			SessionState2.eee[robotID].machineModel = machineModel;
			SessionState2.eee[robotID].robotTier = tier;
			SessionState2.eee[robotID].cubesNumber = cubesNumber;
			SessionState2.eee[robotID].robotArmourTier = robotArmourTier;
			SessionState2.eee[robotID].weaponCategory = weaponCategory;
			SessionState2.eee[robotID].roboclass = robotClass;
		}
		else
		{
			if (SessionState2.opponentRobotIds == null)
				SessionState2.opponentRobotIds = new uint[1];
			SessionState2.opponentRobotIds[0] = robotID;

			if (!SessionState2.eed.ContainsKey(robotID))
				SessionState2.eed.Add(robotID, new GarageSlotData());

			SessionState2.eed[robotID].machineModel = machineModel;
			SessionState2.eed[robotID].robotTier = tier;
			SessionState2.eed[robotID].cubesNumber = cubesNumber;
			SessionState2.eed[robotID].robotArmourTier = robotArmourTier;
			SessionState2.eed[robotID].weaponCategory = weaponCategory;
			SessionState2.eed[robotID].roboclass = robotClass;
		}

		// Points the inherited success callback at CallLoadMachine, which answers from the cache
		// entry just written.
		_onSuccessCallback = CallLoadMachine;

		onCompleteCallback();
	}

	void onCompleteCallback()
	{
		SetIsDone(true);
		SetProgress(1);

		if (onComplete != null)
			onComplete(true);
	}

	public IAbstractTask OnComplete(Action<bool> f)
	{
		// Handlers accumulate, so registering twice calls both.
		onComplete += f;
		return this;
	}

	void CallLoadMachine()
	{
		var answer = _answer as IServiceAnswer<LoadedMachine>;
		SendCachedMachine(answer);
	}
}
