/*
 * Loads the robot of a garage slot into the garage: an owned slot's robot as the server keeps it,
 * a rental's robot from the shop's item data; the robot is then built cube by cube (an owned one
 * keeps only the cubes the player owns) and the given action runs. A load that fails shows the
 * error and runs the action all the same. LoadSelectedSlot loads the slot the garage has selected.
 */
using System;
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class GarageMachineLoader
{
    [Inject]
    internal IServiceRequestFactory RequestFactory { private get; set; }

    [Inject]
    internal FrameScheduler MachineBuilder { private get; set; }

    [Inject]
    internal GarageController Garage { private get; set; }

    [Inject]
    internal IAmmoStore Rentals { private get; set; }

    public void LoadSelectedSlot(Action onFetched)
    {
        LoadSlot(Garage.SelectedSlot, !Garage.IsRentalSelected, onFetched);
    }

    public void LoadSlot(uint slot, bool isOwned, Action onLoaded)
    {
        Action<ServiceBehaviour> onFailed = delegate(ServiceBehaviour behaviour)
        {
            ErrorWindow.ShowStandardErrorWindow(behaviour);
            onLoaded();
        };

        if (isOwned)
        {
            ILoadMachineService request = RequestFactory.Create<ILoadMachineService, uint>(slot);
            request.SetAnswer(new ServiceAnswer<MachineSpec2>(delegate(MachineSpec2 machine)
            {
                MachineBuilder.PlaceMachine(machine.Model, onLoaded, true);
            }, onFailed));
            request.Execute();
        }
        else
        {
            IItemDataRequest request = RequestFactory.Create<IItemDataRequest, uint>(Rentals.__na9903f598917b89df305f062(slot).abjt().GetId());
            request.SetAnswer(new ServiceAnswer<RobotShopItemData>(delegate(RobotShopItemData item)
            {
                MachineBuilder.PlaceMachine(new MachineModel(item.data), onLoaded, false);
            }, onFailed));
            request.Execute();
        }
    }
}
