/*
 * Keeps a headlight on/off state for each machine id and calls the subscribed callbacks whenever
 * that state changes. A machine is registered when the local machine finishes setup and whenever a
 * pilot's machine view is reported. Each registration sets the light on and drops earlier
 * subscribers. Tick reads every known control's toggleLight. For the local machine it is a button
 * that flips the state once per press, and for remote machines it is the state itself. Head light
 * switches subscribe through their root object, which the entity lookup and id table map to a
 * machine id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class HeadLightController : ComponentBase2, Svelto.Ticker.ITickable
{
    [Svelto.IoC.Inject]
    public TargetIndexTable IdMapper
    {
        private get { return idMapper; }
        set { idMapper = value; }
    }

    [Svelto.IoC.Inject]
    public MachineSetup MachineEvents
    {
        private get { return machineEvents; }
        set { machineEvents = value; }
    }

    [Svelto.IoC.Inject]
    public EventBus ControlEvents
    {
        private get { return controlEvents; }
        set { controlEvents = value; }
    }

    [Svelto.IoC.Inject]
    public TargetObjectProvider EntityLookup
    {
        private get { return entityLookup; }
        set { entityLookup = value; }
    }

    // light state of each machine
    private Dictionary<int, bool> _lights = new Dictionary<int, bool>();

    // control of each machine
    private Dictionary<int, IMachineControl> _machinesControl = new Dictionary<int, IMachineControl>();

    // actions to update a machine headlight
    private Dictionary<int, Action<bool>> _headLightSwitchAct = new Dictionary<int, Action<bool>>();

    /// <summary>
    /// Stays true while the local toggle button is held, so one press flips the light only once.
    /// </summary>
    private bool wait = false;

    // local machine
    private int _localMachineId;

    public void OnDependenciesInjected()
    {
        // The progress listener receives the local machine's id. That id is mapped to a player
        // object, whose inactive children are also searched for the input wrapper.
        MachineEvents.AddProgressListener((a) =>
        {
            _localMachineId = a;

            // when the local machine is created we want actions to be registered
            var identity = IdMapper.GetExtra(TargetType.Player, a);
            var obj = EntityLookup.GetTargetObject(TargetType.Player, identity);

            // the machine is not active yet: it is placed (and shown) on the next physics tick
            MachineInputWrapper mIO = obj.GetComponentInChildren<MachineInputWrapper>(true);
            AddLightState(a, mIO);
        });

        // Later machine changes, local or remote, are registered through this status listener.
        ControlEvents.AddStatusListener(AddMachineByPilotIdDelegate);
    }

    //when someone changes his machine...
    void AddMachineByPilotIdDelegate(CubeViewInfo data)
    {
        if (data.Machine.remoteInputs != null)
        {
            // Only the first remote input is used as the machine's control.
            AddLightState(data.PlayerId, data.Machine.remoteInputs[0]);
        }
        else
        {
            AddLightState(data.PlayerId, null);
        }
    }

    void AddLightState(int id, IMachineControl mIO)
    {
        // controls are used to read the state of the toggleLight button
        if (mIO != null)
        {
            // A null control leaves any control stored earlier for this id in place. If none was
            // stored, the machine keeps a light state but is never ticked.
            _machinesControl[id] = mIO;
        }

        _lights[id] = true;
        // The no-op delegate lets the callback be invoked with no subscribers and lets += work. It
        // also replaces every earlier subscriber for this id.
        _headLightSwitchAct[id] = (b) => { };
    }

    public void SubscribeToLight(Simulation.HeadLightSwitch h, Action<bool> a)
    {
        var id = GameObjectUtility.GetRootObject(h.transform);
        int idIndex = EntityLookup.FindTargetId(TargetType.Player, id);
        var iD = IdMapper.Get(TargetType.Player, idIndex);
        // The machine id must already be registered through AddLightState, because reading the
        // indexer throws KeyNotFoundException for an unknown key.
        _headLightSwitchAct[iD] += a;
    }

    public void UnsubscribeFromLight(Simulation.HeadLightSwitch h, Action<bool> a)
    {
        // When the lookup is missing or the object is no longer part of a player target,
        // unsubscribing does nothing.
        if (EntityLookup != null)
        {
            var obj = GameObjectUtility.GetRootObject(h.transform);
            if (EntityLookup.IsPartOfTarget(TargetType.Player, obj))
            {
                int idIndex = EntityLookup.FindTargetId(TargetType.Player, obj);
                var iD = IdMapper.Get(TargetType.Player, idIndex);
                _headLightSwitchAct[iD] -= a;
            }
        }
    }

    public void Tick(float dt)
    {
        // Every machine that has a control is checked on every tick.
        foreach (var machineControl in _machinesControl)
        {
            if (machineControl.Key == _localMachineId)
            {
                TickLocalMachine(machineControl.Value.toggleLight);
            }
            else // if it's a remote machine
            {
                RemoteMachineCheck(machineControl.Key, machineControl.Value.toggleLight);
            }
        }
    }

    // local machine check
    void TickLocalMachine(bool pressed)
    {
        // Acts on the press edge only. Held for three ticks, the button flips the light once, and
        // wait is cleared only when the button is released.
        if (pressed && wait == false)
        {
            wait = true;
            _lights[_localMachineId] = !_lights[_localMachineId];
            _headLightSwitchAct[_localMachineId](_lights[_localMachineId]);
        }

        if (pressed == false)
        {
            wait = false;
        }
    }

    // check the light of the remote machine
    void RemoteMachineCheck(int id, bool toggle)
    {
        // Callbacks run only when the remote state differs from the stored one, so a steady state
        // triggers nothing.
        if (toggle != _lights[id])
        {
            _lights[id] = toggle;
            _headLightSwitchAct[id](toggle);
        }
    }

    public bool IsLightOn(int i)
    {
        // Throws for an id that was never registered.
        return _lights[i];
    }

    TargetIndexTable idMapper;

    MachineSetup machineEvents;

    EventBus controlEvents;

    TargetObjectProvider entityLookup;
}
