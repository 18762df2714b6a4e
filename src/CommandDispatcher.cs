/*
 * Runs the commands bound to a key (a network event, a local event, a notification type) when
 * that key is dispatched. A command that takes data is handed the dispatched values first: the
 * first value for a single-injectable command, all of them for a multi-injectable one.
 * ICommandDispatcher is the contract that connection and spawn code sees.
 */
using System.Collections.Generic;
using Svelto.Command;

internal interface ICommandDispatcher
{
    void Register<T>(T key, ICommand command);
    void Dispatch<T>(T key, params object[] values);
}

internal sealed class CommandDispatcher : ICommandDispatcher
{
    readonly Dictionary<object, List<ICommand>> _commands = new Dictionary<object, List<ICommand>>();

    public void Register<T>(T key, ICommand command)
    {
        List<ICommand> commands;
        if (!_commands.TryGetValue(key, out commands))
        {
            commands = new List<ICommand>();
            _commands.Add(key, commands);
        }
        commands.Add(command);
    }

    public void Unregister<T>(T key, ICommand command)
    {
        List<ICommand> commands;
        if (_commands.TryGetValue(key, out commands))
        {
            commands.Remove(command);
        }
    }

    public void Dispatch<T>(T key, params object[] values)
    {
        List<ICommand> commands;
        if (!_commands.TryGetValue(key, out commands))
        {
            return;
        }
        foreach (ICommand command in commands.ToArray())
        {
            if (values != null && values.Length > 0 && command is IMultiInjectableCommand)
            {
                (command as IMultiInjectableCommand).Inject(values);
            }
            else if (values != null && values.Length > 0 && command is IInjectableCommand)
            {
                (command as IInjectableCommand).Inject(values[0]);
            }
            command.Execute();
        }
    }

    public void SubscribeToMessageEvent<T>(T key, ICommand command)
    {
        Register(key, command);
    }

    public void SendMessageEvent<T>(T key, params object[] values)
    {
        Dispatch(key, values);
    }
}
