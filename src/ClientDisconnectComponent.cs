/*
 * When SetLocked is called with true, sends a ClientUnregistered event with an empty payload
 * through the injected handler, then removes itself from the entity context; false does nothing.
 */
using Svelto.IoC;

internal sealed class ClientDisconnectComponent : ComponentBase, IInputComponent, Svelto.ES.Legacy.IComponent {
    [Inject]
    public INetworkEventHandler Hub { private get; set; }

    [Inject]
    public IEntitySystemContext EntityContext { private get; set; }

    public void SetLocked(bool enabled)
    {
        if (enabled)
        {
            Hub.Handle(NetworkEvents.NetworkEvent.ClientUnregistered, new SerializableData());

            EntityContext.RemoveComponent(this);
        }
    }
}
