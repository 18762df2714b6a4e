/*
 * Shows and hides the build screen's root object and relays its chain signals to the selection
 * screen controller. Start registers this view with that controller and then starts hidden. A
 * selected part type asks for build mode; a confirmation button result is passed on with the
 * checkbox state and closes the confirm popup.
 */
using System;
using UnityEngine;
using Svelto.IoC;
using Svelto.SignalChain;


public sealed class CubeSelector : MonoBehaviour, IChainRoot, IChainListener
{
    public GameObject buildConfirmPopup;
    public UIToggle dontShowAgainCheckbox;

    private bool _isActive;

    [Inject]
    internal CubeSelectorScreen SelectionController
    {
        private get { return _manualSelectionController; }
        set { _manualSelectionController = value; }
    }
    private CubeSelectorScreen _manualSelectionController;

    void Start()
    {
        SelectionController.CubeSelectorView = this;
        Hide();      
    }

    public void Show()
    {
        _isActive = true;
        gameObject.SetActive( true );
        // Looked up after activation because GetComponentInChildren skips inactive children by
        // default.
        CubeSelectorLayout cubeSelectorLayout = gameObject.GetComponentInChildren<CubeSelectorLayout>();
        if ( cubeSelectorLayout != null )
        {
            cubeSelectorLayout.ShowCubeSelector();
        }
        AnalyticsEvents.LogShopOpened();
    }

    public void Hide()
    {
        _isActive = false;
        buildConfirmPopup.SetActive( false );
        gameObject.SetActive( false );
    }

    public bool IsActive()
    {
        return _isActive;
    }

    public void Listen( object value )
    {
        if ( value is CubeTypeID )
        {
            SelectionController.RequestBuildMode();
        }
        else if ( value is ButtonType )
        {
            // The boxed enum is converted through its integer value back to ButtonType.
            ButtonType button = ( ButtonType ) Convert.ToInt32( value );
            SelectionController.HandleConfirmation( button, dontShowAgainCheckbox.value );
            buildConfirmPopup.SetActive( false );
        }
    }

    public void ShowBuildConfirmPopUp()
    {
        buildConfirmPopup.SetActive( true );
    }
}
