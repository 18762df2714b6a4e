/*
 * The unlock of a tech tree node: the unlockable state's button routes its UnlockTechTreeNode
 * click here, which unlocks the node's item and asks the layout to revise this button.
 */
using Svelto.IoC;
using Svelto.SignalChain;

namespace Mothership
{
    public sealed partial class TechTreeCubeButton : IChainListener
    {
        [Inject] internal IUnlockedItemsData UnlockedItems { private get; set; }

        public void Listen(object message)
        {
            if (message is ButtonType && (ButtonType)message == ButtonType.UnlockTechTreeNode && _state == CubeState.Unlockable)
            {
                UnlockedItems.UnlockNodes(new uint[] { type.ID });
                new BubbleSignal<TechTreeLayout>(transform).TargetedDispatch<TechTreeCubeButton>(this);
            }
        }
    }
}
