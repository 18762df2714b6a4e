/*
 * The unlock of a tech tree node: the unlockable state's button routes its UnlockTechTreeNode
 * click here, which unlocks the node's item on the server (paying its price from the wallet),
 * records it as unlocked, sets the wallet the server reports and asks the layout to revise this
 * button.
 */
using Svelto.IoC;
using Svelto.ServiceLayer;
using Svelto.SignalChain;

namespace Mothership
{
    public sealed partial class TechTreeCubeButton : IChainListener
    {
        [Inject] internal IUnlockedItemsData UnlockedItems { private get; set; }

        [Inject] internal IServiceRequestFactory RequestFactory { private get; set; }

        [Inject] internal IWallet Wallet { private get; set; }

        public void Listen(object message)
        {
            if (message is ButtonType && (ButtonType)message == ButtonType.UnlockTechTreeNode && _state == CubeState.Unlockable)
            {
                uint[] nodes = new uint[] { type.ID };
                UnlockCubesService request = RequestFactory.Create<UnlockCubesService, uint[]>(nodes);
                request.SetAnswer(new ServiceAnswer<Balance>(delegate(Balance balance)
                {
                    UnlockedItems.UnlockNodes(nodes);
                    Wallet.SetBalance(balance);
                    new BubbleSignal<TechTreeLayout>(transform).TargetedDispatch<TechTreeCubeButton>(this);
                }, ErrorWindow.ShowStandardErrorWindow));
                request.Execute();
            }
        }
    }
}
