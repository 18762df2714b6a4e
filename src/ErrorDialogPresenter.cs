/*
 * Shows one pending error dialog at a time, chosen from state that other code records through
 * static setters. The three pending sources are kept in static fields, so every instance sees the
 * same queue. Whether a popup is open is tracked per instance. TryShowPendingError checks the
 * sources in a fixed priority order and clears the chosen one before showing it. The close
 * callback then marks the presenter ready again.
 */
using System;
using Svelto.IoC;

sealed class ErrorDialogPresenter
{
    /// <summary>
    /// True from the moment a dialog is shown until its close callback runs. IsReady reports the
    /// opposite.
    /// </summary>
    bool isPopUpShown;
    InfoScreen popupManager;

    static bool _isNotAllowedTo;
    static bool _isUserHasUnownedCubes;
    static string _popupTitle;
    static string _popupDescription1;

    [Inject]
    public InfoScreen ErrorDialogService { private get { return popupManager; } set { popupManager = value; } }

    public ErrorDialogPresenter()
    {
    }

    static bool IsNotAllowedTo()
    {
        return _isNotAllowedTo;
    }

    public static void SetObsoleteCubesPending(bool value)
    {
        _isNotAllowedTo = value;
    }

    static bool IsUserHasUnownedCubes()
    {
        return _isUserHasUnownedCubes;
    }

    public static void SetPlacedNotOwnedPending(bool value)
    {
        _isUserHasUnownedCubes = value;
    }

    static string PopupTitle()
    {
        return _popupTitle;
    }

    public static void SetErrorTitle(string value)
    {
        _popupTitle = value;
    }
    
    static string PopupDescription1()
    {
        return _popupDescription1;
    }

    public static void SetErrorBody(string value)
    {
        _popupDescription1 = value;
    }

    public bool IsReady()
    {
        return !isPopUpShown;
    }

    /// <summary>
    /// Does not check IsReady itself, so callers must check it first to avoid stacking dialogs. The
    /// priority order is obsolete cubes, then placed-but-not-owned cubes, then the free-text error.
    /// The method returns true as soon as one dialog is shown.
    /// </summary>
    public bool TryShowPendingError()
    {
        if (IsNotAllowedTo())
        {
            isPopUpShown = true;
            // Clears the flag before the dialog opens, so a second call cannot show the same error
            // again.
            SetObsoleteCubesPending(false);

            GenericErrorData uceofeErrorData = new GenericErrorData(
            LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(ServerOperationCode.OBOSOLETE_CUBES),
            LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.OBOSOLETE_CUBES),
            StringResolver.ResolveString(85283662),
             OnObsoleteCubesClosed);

            ErrorDialogService.ShowError(uceofeErrorData);
            
            return true;
        }

        if( IsUserHasUnownedCubes() )
        {
            isPopUpShown = true;
            SetPlacedNotOwnedPending(false);

            GenericErrorData cannotPlaceClosCubesErrorData = new GenericErrorData(
            LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(ServerOperationCode.PLACED_NOT_OWNED_CUBES),
            LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.PLACED_NOT_OWNED_CUBES),
            StringResolver.ResolveString(85283662),
            OnPlacedNotOwnedClosed);

            ErrorDialogService.ShowError(cannotPlaceClosCubesErrorData);
            
            return true;
        }

        // The free-text error is only pending while its body is non-empty. The title alone does
        // not trigger it.
        if ( string.IsNullOrEmpty(PopupDescription1()) == false )
        {
            isPopUpShown = true;
            // Stores the converted strings back, so every '&' becomes a line break. For example,
            // "A&B" is shown as "A" and "B" on two lines.
            SetErrorTitle(PopupTitle().Replace('&', '\n'));
            SetErrorBody(PopupDescription1().Replace('&', '\n'));

            GenericErrorData errorData = new GenericErrorData(
            PopupTitle(), PopupDescription1(),
            StringResolver.ResolveString(85283662),
            OnErrorClosed);

            ErrorDialogService.ShowError(errorData);
            
            return true;
        }
        return false;
    }

    void OnObsoleteCubesClosed()
    {
        isPopUpShown = false;
    }
    
    void OnPlacedNotOwnedClosed()
    {
        isPopUpShown = false;
    }
    
    void OnErrorClosed()
    {
        // Empties the body so the next TryShowPendingError no longer finds this error pending.
        SetErrorTitle(string.Empty);
        SetErrorBody(string.Empty);
        
        isPopUpShown = false;
    }
}
