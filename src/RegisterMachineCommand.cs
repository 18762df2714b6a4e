/*
 * Forwards the injected command parameters to the network event handler as a register-new-machine
 * event, then logs.
 */
using System;
using UnityEngine;
using PlayerIOClient;
using Svelto.Command;
using Utility;
using Console = Utility.Console;

class RegisterMachineCommand : ICommand, IInjectableCommand
{
    CommandParameters parameters;

    [Svelto.IoC.Inject]
    public INetworkEventHandler Dispatcher { private get; set; }

    public ICommand Inject(object obj)
    {
        // The as cast leaves parameters null when the object is not CommandParameters, and Execute
        // then passes that null on.
        parameters = obj as CommandParameters;
        return this;
    }

    public void Execute()
    {
        Dispatcher.Handle(NetworkEvents.NetworkEvent.RegisterNewMachine, (SerializableData)parameters);
        Console.Log(StringResolver.ResolveString(85252803));
    }
}
