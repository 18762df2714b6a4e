/*
 * Plays one audio event, named by the event string it is handed.
 */
using Fabric;
using Svelto.Command;
using Svelto.IoC;

internal sealed class AudioEventCommand : ICommand, IInjectableCommand
{
    string _data;

    public ICommand Inject(object dependency)
    {
        _data = dependency as string;
        return this;
    }

    public void Execute()
    {
        EventManager.Instance.PostEvent(_data, EventAction.PlaySound);
    }
}
