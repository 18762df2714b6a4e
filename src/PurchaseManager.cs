/*
 * Carries the robot shop's events between its parts: the shop opening and closing, a robot
 * model to show (its model, name and two flags), the model view closing, a robot's name and a
 * community robot picked from the garage. Each event has an add and a remove for its listeners
 * and a method that raises it.
 */
using System;

internal sealed class PurchaseManager
{
    Action<byte[], string, bool, bool> _onShowModel = delegate { };
    Action _onShopOpened = delegate { };
    Action _onShopClosed = delegate { };
    Action<CommunityItemModel> _onItemPicked = delegate { };
    Action _onModelClosed = delegate { };
    Action<string> _onName = delegate { };

    public void tbn(Action<byte[], string, bool, bool> listener)
    {
        _onShowModel += listener;
    }

    public void tbo(Action<byte[], string, bool, bool> listener)
    {
        _onShowModel -= listener;
    }

    public void tbp(Action listener)
    {
        _onShopOpened += listener;
    }

    public void tbr(Action listener)
    {
        _onShopClosed += listener;
    }

    public void tbt(Action<CommunityItemModel> listener)
    {
        _onItemPicked += listener;
    }

    public void tbv(Action listener)
    {
        _onModelClosed += listener;
    }

    public void AddOnSaveStartDelegate(Action<string> listener)
    {
        _onName += listener;
    }

    public void RemoveOnSaveStartDelegate(Action<string> listener)
    {
        _onName -= listener;
    }

    public void AddOnSaveEndDelegate(Action<byte[], string, bool, bool> listener)
    {
        tbn(listener);
    }

    public void RemoveOnSaveEndDelegate(Action<byte[], string, bool, bool> listener)
    {
        tbo(listener);
    }

    /// <summary>Shows a robot model: its saved model, its name, whether the name can be edited and whether the robot is valid.</summary>
    public void tbz(byte[] model, string name, bool nameEditable, bool valid)
    {
        _onName(name);
        _onShowModel(model, name, nameEditable, valid);
    }

    public void tca()
    {
        _onShopOpened();
    }

    public void tcb()
    {
        _onShopClosed();
    }

    public void tcc(CommunityItemModel item)
    {
        _onItemPicked(item);
    }

    public void tcd()
    {
        _onModelClosed();
    }
}
