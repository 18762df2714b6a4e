/*
 * A player in the Pit was healed in full: clears that player's heal effects.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class PostFullHealCommand : ICommand, IInjectableCommand
{
    ByteSerializable _data;

    [Inject]
    internal IntEventSource HealEffects { private get; set; }

    public ICommand Inject(object dependency)
    {
        _data = dependency as ByteSerializable;
        return this;
    }

    public void Execute()
    {
        HealEffects.Raise(_data.GetValue());
    }
}
