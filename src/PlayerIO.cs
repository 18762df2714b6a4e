/*
 * Links peers through typed notifications, parses a stats reply, holds small data records and
 * shared caches, and runs two injected commands, a network session filter and a frame countdown.
 * PeerConnector reads CanListen and CanDispatch attributes from a peer and stores a listener
 * command for each notification type. WireDispatchesTo copies another connector's listeners into
 * its own dispatcher, so the peer's notify events reach them. ConnectionSession tags itself with a
 * fresh GUID and forwards only a MaintenanceAck or a message whose last string equals that id,
 * then detaches its handlers. The commands need Inject to set their payload before Execute runs,
 * with their dependencies set through [Inject] properties.
 */
using System;
using Services.Web.PlayerIO;
using Svelto.Command;
using Svelto.IoC;
using Svelto.PeersLinker;
using Svelto.ServiceLayer;

/// <summary>
/// Each peer gets its own connector; two connectors must be wired explicitly before one peer's
/// notifications reach the other.
/// </summary>
internal sealed class PeerConnector
{
	internal PeerConnector(IPeer peer)
	{
		this.dispatcher = new CommandDispatcher();
		this.listeners = new global::System.Collections.Generic.Dictionary<global::System.Type, global::Svelto.Command.ICommand>();
		this.dispatchedTypes = new global::System.Collections.Generic.List<global::System.Type>();
		this.name = peer.ToString();
		
		// Every notify raised by the peer goes to OnNotification, which dispatches only to
		// commands already registered by WireDispatchesTo.
		if (peer is IPeerDispatcher)
		{
			(peer as IPeerDispatcher).notify += this.OnNotification;
		}
		
		this.RegisterAttributes(peer);
	}

	/// <summary>
	/// For each type this peer dispatches, looks up the passed connector's listener command and
	/// registers it here. The list is walked from its end, so a missing listener throws after the
	/// later types are already registered, and they stay registered.
	/// </summary>
	internal void WireDispatchesTo(PeerConnector sender)
	{
		for (int i = this.dispatchedTypes.Count - 1; i >= 0; i--)
		{
			global::System.Type notificationType = this.dispatchedTypes[i];
			global::Svelto.Command.ICommand iCommand;
			
			if (sender.TryGetListener(notificationType, out iCommand))
			{
				this.dispatcher.Register<global::System.Type>(notificationType, iCommand);
			}
			else
			{
				throw new global::System.Exception("sender " + sender.name + " expected a listener for notification " + notificationType.ToString());
			}
		}
	}

	/// <summary>
	/// Uses the same lookup as WireDispatchesTo, so the same command instance is unregistered for
	/// each type; a missing listener throws with earlier removals already done.
	/// </summary>
	internal void UnwireDispatchesFrom(PeerConnector sender)
	{
		for (int i = this.dispatchedTypes.Count - 1; i >= 0; i--)
		{
			global::System.Type notificationType = this.dispatchedTypes[i];
			global::Svelto.Command.ICommand iCommand;
			
			if (sender.TryGetListener(notificationType, out iCommand))
			{
				this.dispatcher.Unregister<global::System.Type>(notificationType, iCommand);
			}
			else
			{
				throw new global::System.Exception("sender " + sender.name + " expected a listener for notification " + notificationType.ToString());
			}
		}
	}

	private void RegisterAttributes(IPeer peer)
	{
		bool flag = false;
		// Passing true includes attributes inherited from base classes of the peer type.
		global::System.Attribute[] customAttributes = global::System.Attribute.GetCustomAttributes(peer.GetType(), true);
		if (peer is IPeerListener)
		{
			for (int i = customAttributes.Length - 1; i >= 0; i--)
			{
				global::System.Attribute attribute = customAttributes[i];
				if (attribute is CanListenAttribute)
				{
					global::System.Type notificationType = (attribute as CanListenAttribute).notificationType;
					// Dictionary.Add throws if two CanListenAttributes name the same notification
					// type, so each type maps to exactly one command.
					this.listeners.Add(notificationType, (peer as IPeerListener).CommandExecutedOnNotification(notificationType));
					flag = true;
				}
			}
			if (!flag)
			{
				throw new global::System.Exception("I don't know what to listen! " + peer.ToString() + "please add some CanListenAttribute, thanks!");
			}
		}
		// Reset so that a peer which is both listener and dispatcher must also carry at least one
		// dispatch attribute.
		flag = false;
		if (peer is IPeerDispatcher)
		{
			for (int j = customAttributes.Length - 1; j >= 0; j--)
			{
				global::System.Attribute attribute2 = customAttributes[j];
				if (attribute2 is CanDispatchAttribute)
				{
					this.dispatchedTypes.Add((attribute2 as CanDispatchAttribute).notificationType);
					flag = true;
				}
			}
			if (!flag)
			{
				throw new global::System.Exception("I don't know how to dispatch! " + peer.ToString() + "please add some CanListenAttribute, thanks!");
			}
		}
	}

	private bool TryGetListener(global::System.Type ntType, out ICommand listenerCommand)
	{
		return this.listeners.TryGetValue(ntType, out listenerCommand);
	}

	/// <summary>
	/// A Type passed as sender is used directly, because calling GetType on it would yield the
	/// runtime type class instead. For example, notify(typeof(X)) and notify(new X()) both dispatch
	/// under X. A null sender throws at GetType.
	/// </summary>
	private void OnNotification(object sender, params object[] values)
	{
		global::System.Type ntType;
		if (sender is Type)
		{
			ntType = (sender as Type);
		}
		else
		{
			ntType = sender.GetType();
		}
		
		this.dispatcher.Dispatch<global::System.Type>(ntType, values);
	}

	private CommandDispatcher dispatcher;

	private global::System.Collections.Generic.Dictionary<global::System.Type, global::Svelto.Command.ICommand> listeners;

	private global::System.Collections.Generic.List<global::System.Type> dispatchedTypes;

	private string name;
}

internal sealed class PlayerStatsRequest : BaseService, IAnswerOnComplete<TickRange>, IServiceOperation, IServiceRequest
{
	public PlayerStatsRequest() : base(ServerOperationCode.GENERIC_FAIL)
	{

	}

	public global::Svelto.ServiceLayer.IServiceRequest SetAnswer(global::Svelto.ServiceLayer.IServiceAnswer<TickRange> callback)
	{
		this._answer = callback;
		return this;
	}

	protected override global::PlayerIOClient.Message SetupMessage()
	{
		// The request carries no arguments; the reply is read by ParseData.
		global::PlayerIOClient.Message result = global::PlayerIOClient.Message.Create("GetPerformanceLevels", new object[0]);
		return result;
	}

	/// <summary>
	/// With no answer set the reply is dropped. Otherwise the first two uints of the reply become
	/// startTick and endTick, for example values 100 and 400 give a range from 100 to 400.
	/// </summary>
	protected override void ParseData(global::PlayerIOClient.Message msg)
	{
		if (this._answer == null)
		{
			return;
		}
		global::Svelto.ServiceLayer.IServiceAnswer<TickRange> answer = this._answer as global::Svelto.ServiceLayer.IServiceAnswer<TickRange>;
		if (answer == null)
		{
			return;
		}
		TickRange obj = new TickRange();
		obj.startTick = msg.GetUInt(0u);
		obj.endTick = msg.GetUInt(1u);
		answer.succeed(obj);
	}
}

internal sealed class ItemFilterState
{
	public ItemSortMode SortMode;

	public MovementType Movement;

	public WeaponType Weapon;

	public uint Level;

	public bool Locked;

	/// <summary>
	/// Only Enabled starts true; every other field starts at its type's default.
	/// </summary>
	public bool Enabled = true;
}

internal sealed class BalanceEntry
{
	/// <summary>
	/// The first argument is stored as Amount and the second as Currency.
	/// </summary>
	public BalanceEntry(uint type, Balance balance)
	{
		this.Amount = type;
		this.Currency = balance;
	}

	public uint Amount;

	public Balance Currency;
}

internal sealed class UintPair
{
	public UintPair(uint itemType, uint balanceType)
	{
		this.First = itemType;
		this.Second = balanceType;
	}
	/// <summary>
	/// Copies both values; passing null throws NullReferenceException.
	/// </summary>
	public UintPair(UintPair transaction)
	{
		this.First = transaction.First;
		this.Second = transaction.Second;
	}
	public readonly uint First;
	public readonly uint Second;
}

/// <summary>
/// Static fields are shared by all code in the process; CachedBytes and CachedRobotDrag start null
/// until something assigns them.
/// </summary>
internal static class ResourceCache
{
	internal static byte[] CachedBytes = null;

	internal static RobotDragData CachedRobotDrag = null;

	/// <summary>
	/// The texture cache is built once with a capacity argument of 100.
	/// </summary>
	internal static LruCache<string, UnityEngine.Texture2D> TextureCache = new LruCache<string, UnityEngine.Texture2D>(100);
}

internal sealed class AddExperienceCommand : ICommand, IInjectableCommand
{
	public AddExperienceCommand() : base()
	{
		
	}

	public global::Svelto.Command.ICommand Inject(object valueObj)
	{
		// The as-cast yields null for any other payload type, and Execute would then throw on its
		// first call to scoreEvent.
		this.scoreEvent = (valueObj as ScoreEvent);
		return this;
	}

	/// <summary>
	/// Stats and score are recorded for every player, but XP is granted only when the event's
	/// player is a player slot.
	/// </summary>
	public void Execute()
	{
		this.PlayerStats.SetStatValue(this.scoreEvent.GetPlayerId(), this.scoreEvent.GetStatId(), this.scoreEvent.GetStatValue());
		this.PlayerStats.SetStatValue(this.scoreEvent.GetPlayerId(), InGameStatId.Score, this.scoreEvent.GetScore());
		if (!this.Progression.IsPlayerSlot(this.scoreEvent.GetPlayerId()))
		{
			return;
		}
		uint num = this.scoreEvent.GetScore();
		if (this.XpBonus.IsTimerRunning())
		{
			// With the timer running the score is scaled by one percent per rank. For example,
			// rank 5 and score 200 give 1.05 × 200 = 210 XP. Math.Round uses banker's rounding at
			// exact midpoints.
			float d = 1.0f + this.XpBonus.GetRank() * 0.01f;
			num = (uint)global::System.Math.Round((double)((float)this.scoreEvent.GetScore() * d));
		}
		this.LevelAdvancement.UpdatePlayerXP(num);
	}

	/// <summary>
	/// The IoC container sets these properties; LevelAdvancement, Progression and XpBonus have
	/// private getters, so outside code can only write them.
	/// </summary>
	[Inject]
	public BattleStatsPresenter PlayerStats
	{
		get
		{
			return this.playerStats;
		}

		set
		{
			this.playerStats = value;
		}
	}

	[Inject]
	public IPlayerLevelAdvancementController LevelAdvancement
	{
		private get
		{
			return this.levelAdvancement;
		}

		set
		{
			this.levelAdvancement = value;
		}
	}

	[Inject]
	public TargetAssignments Progression
	{
		private get
		{
			return this.progression;
		}

		set
		{
			this.progression = value;
		}
	}

	[Inject]
	internal PremiumTimer XpBonus
	{
		private get
		{
			return this.xpBonus;
		}

		set
		{
			this.xpBonus = value;
		}
	}

	private ScoreEvent scoreEvent;

	private BattleStatsPresenter playerStats;

	private IPlayerLevelAdvancementController levelAdvancement;

	private TargetAssignments progression;

	private PremiumTimer xpBonus;
}

internal sealed class ConnectionSession
{
	public ConnectionSession(PlayerIoMessageRouter decoratee, global::PlayerIOClient.Connection pioConnection, global::System.Action<global::System.Exception> onTimeout)
	{
		// A new GUID per session lets several sessions share one connection and pick out their own
		// replies.
		this.sessionId = global::System.Guid.NewGuid().ToString();
		this.router = decoratee;
		this.connection = pioConnection;
		this.connection.AddOnDisconnect(new global::PlayerIOClient.DisconnectEventHandler(this.OnDisconnected));
		this.connection.AddOnMessage(new global::PlayerIOClient.MessageReceivedEventHandler(this.OnMessageReceived));
		this.onTimeout = onTimeout;
	}

	public string GetSessionId()
	{
		return this.sessionId;
	}

	public void OnMessageReceived(object sender, global::PlayerIOClient.Message _message)
	{
		try
		{
			// The session id is expected as the last string of a reply; MaintenanceAck is accepted
			// without it. Messages that match neither are ignored and the handlers stay attached.
			if (_message.Type == "MaintenanceAck" || this.sessionId == _message.GetString((uint)(_message.Count - 1u)))
			{
				// Both handlers are detached before routing, so at most one reply per session
				// reaches the router.
				this.connection.OnMessage -= new global::PlayerIOClient.MessageReceivedEventHandler(this.OnMessageReceived);
				this.connection.OnDisconnect -= new global::PlayerIOClient.DisconnectEventHandler(this.OnDisconnected);
				this.router.DispatchMessage(sender, _message);
			}
		}
		catch (global::System.Exception ex)
		{
			// The error is logged and rethrown wrapped, with the message type prefixed to its text
			// and the original kept as inner exception.
			global::System.Exception ex2 = new global::System.Exception(_message.Type + " ERROR:" + ex.Message, ex);
			global::Utility.Console.LogError(_message.Type + " ERROR:" + ex.Message);
			throw ex2;
		}
	}

	/// <summary>
	/// Detaching first stops a late message from being routed after the disconnect. The callback is
	/// then cleared, so it runs at most once.
	/// </summary>
	private void OnDisconnected(object sender, string message)
	{
		this.connection.OnDisconnect -= new global::PlayerIOClient.DisconnectEventHandler(this.OnDisconnected);
		this.connection.OnMessage -= new global::PlayerIOClient.MessageReceivedEventHandler(this.OnMessageReceived);
		this.onTimeout(new global::System.TimeoutException(message));
		this.onTimeout = null;
	}

	private string sessionId;

	private PlayerIoMessageRouter router;

	private global::PlayerIOClient.Connection connection;

	private global::System.Action<global::System.Exception> onTimeout;
}

internal sealed class UpdateItemsCommand : ICommand, IInjectableCommand
{
	public UpdateItemsCommand() : base()
	{

	}

	public global::Svelto.Command.ICommand Inject(object valueObj)
	{
		this.message = (valueObj as MachineRotationMessage);
		return this;
	}

	public void Execute()
	{
		// Forwards the machine id from the injected message; Inject must run first.
		this.ItemsService.RaiseActivate(this.message.machineId);
	}

	[Inject]
	public TeamBaseEvents ItemsService
	{
		private get
		{
			return this.itemsService;
		}

		set
		{
			this.itemsService = value;
		}
	}

	private MachineRotationMessage message;

	private TeamBaseEvents itemsService;
}

internal sealed class RendererCountdown
{
	public RendererCountdown(int durationInFrames, UnityEngine.MeshRenderer renderer)
	{
		this.framesRemaining = durationInFrames;
		this.renderer = renderer;
	}

	/// <summary>
	/// Call once per frame. With a duration of 3, the third call disables the renderer and later
	/// calls do nothing. A duration of zero or less never disables it.
	/// </summary>
	public void Tick()
	{
		if (this.framesRemaining <= 0)
		{
			return;
		}
		this.framesRemaining--;
		// Unity's equality check on the renderer also treats a destroyed renderer as null, so the
		// countdown still finishes without touching it.
		if (this.framesRemaining == 0 && this.renderer != null)
		{
			this.renderer.enabled = false;
		}
	}

	private int framesRemaining;

	private UnityEngine.MeshRenderer renderer;
}
