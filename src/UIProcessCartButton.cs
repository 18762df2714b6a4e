/*
 * Hides the confirmation panel on click and hands a callback to the injected sale controller; the
 * callback broadcasts an add message down the cart listener and bubbles a depot update up from
 * this object.
 */
using System;
using UnityEngine;
using Svelto.IoC;
using Svelto.SignalChain;

public sealed class UIProcessCartButton : MonoBehaviour
{
    private CubeSaleController _gameRulesRepository;

    [Inject]
    internal CubeSaleController Purchasing
    {
        private get { return _gameRulesRepository; }
        set { _gameRulesRepository = value; }
    }

    public Transform cartLayoutListener;
    public Transform depotLayoutListener;
    public Transform toggleButtonListener;

    public GameObject chassisToggleButton;

    public GameObject confirmPurchasePanel;

    BubbleSignal<CubeDepot> _assembleOnBoard;

    private void Start()
    {
        // Bubbles upward from this transform, so only its ancestors hear the depot update.
        _assembleOnBoard = new BubbleSignal<CubeDepot>(this.transform);
    }

    public void OnClick()
    {
        confirmPurchasePanel.SetActive(false);

        Action onConfirmed = new Action(OnTransactionConfirmed);
        // Cart and depot change only if the controller invokes this callback.
        Purchasing.ConfirmTransaction(onConfirmed);
    }

    private void OnTransactionConfirmed()
    {
        AddCartButtonData data = new AddCartButtonData();

        new SignalChain(cartLayoutListener)
            .Broadcast(data);

        _assembleOnBoard.Dispatch<CubeDepotMessage.UpdateMe>();
    }
}
