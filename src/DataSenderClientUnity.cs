/*
 * Sends the local player's physics snapshot to the server as a Base64 string through an RPC. The
 * RPC goes over a NetworkView this component adds itself. Sends happen about every 1/15 s, only
 * while the public networkViewInitialised flag is true and the local player is not dead. When the
 * world switches, a coroutine clears the flag and raises ClientUnregistered.
 */
using Svelto.IoC;

using System;

using System.Collections;


using UnityEngine;

public sealed class DataSenderClientUnity : MonoBehaviour, IInjectable
{
  public bool networkViewInitialised;

  private IDispatchWorldSwitching _iDispatchOnWorldSwitching;

  private NetworkView theView;

  [Inject]
  internal TankPhysicsProbe DataSerializer { private get; set; }

  [Inject]
  internal TargetAssignments LocalPlayerProvider { private get; set; }

  [Inject]
  internal ITargetRegistry PlayerStateFilter { private get; set; }

  [Inject]
  internal INetworkEventHandler NetworkEventDispatcher { private get; set; }

  [Inject]
  internal IDispatchWorldSwitching WorldSwitchDispatcher
  {
    get
    {
      return this._iDispatchOnWorldSwitching;
    }
    private set
    {
      this._iDispatchOnWorldSwitching = value;
    }
  }

  /// <summary>
  /// Minimum seconds between sends, 1/15.
  /// </summary>
  private float delay = 0.06666667f;

  private float timeDelta;

  private void SetNetView(NetworkView value)
  {
    this.theView = value;
  }

  public NetworkView myNetView
  {
    get
    {
      return this.theView;
    }
  }

  private void Awake()
  {
    this.networkViewInitialised = false;
    this.SetNetView(base.gameObject.AddComponent<NetworkView>());
    this.myNetView.observed = this;
    this.myNetView.stateSynchronization = NetworkStateSynchronization.Unreliable;
  }

  public void OnDependenciesInjected()
  {
    // The coroutine object is created here, but its body runs only when the dispatcher iterates
    // it.
    this.WorldSwitchDispatcher.OnWorldIsSwitching.Add(this.NetworkEvent_ClientUnregistered());
  }

  /// <summary>
  /// SendData calls this method by name, so the name must stay the same; on the client its body is
  /// empty.
  /// </summary>
  [RPC]
  private void ReceiveDataFromClient(string data)
  {
  }

  private IEnumerator NetworkEvent_ClientUnregistered()
  {
    networkViewInitialised = false;

    this.NetworkEventDispatcher.Handle(NetworkEvents.NetworkEvent.ClientUnregistered, new SerializableData());
    yield break;
  }

  private void Update()
  {
    if (!this.networkViewInitialised || this.PlayerStateFilter.IsTargetDead(TargetType.Player, this.LocalPlayerProvider.GetPlayerSlot()))
    {
      return;
    }
    this.timeDelta += UnityEngine.Time.deltaTime;
    if (this.timeDelta >= this.delay)
    {
      this.SendData();
      // Resetting to zero drops any overshoot: at 0.05 s frames, a send happens every second
      // frame, 0.1 s apart.
      this.timeDelta = 0f;
    }
  }

  private void SendData()
  {
    byte[] b = this.DataSerializer.GetSnapshotBytes();
    // A null snapshot sends nothing, but the timer still resets.
    if (b != null)
    {
      string s = Convert.ToBase64String(b);
      this.myNetView.RPC("ReceiveDataFromClient", RPCMode.Server, new object[]
      {
        s
      });
    }
  }
}
