/*
 * Ties DestroyPlayerObject to PlayerRegistry while the framework is alive, passing it to AddPlayerDestroyedListener after
 * injection and to RemovePlayerDestroyedListener on framework destruction. For indexes that IsPlayerSlot rejects, it maps
 * the index through GetExtra and destroys the GameObject that GetTargetObject returns.
 */
using Svelto.Context;
using Svelto.IoC;

#pragma warning disable

#pragma warning restore
internal sealed class PlayerObjectRemover : ComponentBase2, IWaitForFrameworkDestruction
{
    [Inject]
    public TargetIndexTable TargetLookup { private get; set; }
    [Inject]
    public ButtonService PlayerRegistry { private get; set; }
    [Inject]
    public TargetObjectProvider ObjectFactory { private get; set; }
    [Inject]
    public TargetAssignments StatusService { private get; set; }

    public void OnDependenciesInjected()
    {
        this.PlayerRegistry.AddPlayerDestroyedListener(this.DestroyPlayerObject);
    }

    public void OnFrameworkDestroyed()
    {
        this.PlayerRegistry.RemovePlayerDestroyedListener(this.DestroyPlayerObject);
    }

    void DestroyPlayerObject(int index)
    {
        if (!this.StatusService.IsPlayerSlot(index))
        {
            int realIndex = this.TargetLookup.GetExtra(TargetType.Player, index);

            UnityEngine.GameObject machineGameObject = this.ObjectFactory.GetTargetObject(TargetType.Player, realIndex);
            // Unity defers the actual destruction to the end of the current frame.
            UnityEngine.Object.Destroy(machineGameObject);
        }
    }
}
