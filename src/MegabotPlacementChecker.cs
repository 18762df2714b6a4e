/*
 * Warns the player before a cube placement or a garage switch produces a megabot. Both checks ask
 * the server through a ChatDataRequest, and a true HasPlatoon() on the reply turns the warning on. The
 * player then either confirms, which starts ServiceStartCommand and continues, or cancels. When no
 * warning applies, onContinue runs directly.
 */
using System;
using System.Collections.Generic;

internal sealed class MegabotPlacementChecker
{
    [Svelto.IoC.Inject]
    public CubePowerTable CubeRules { private get; set; }
    [Svelto.IoC.Inject]
    public InfoScreen ErrorDisplay { private get; set; }
    [Svelto.IoC.Inject]
    public FriendRequestService ServiceRequests { private get; set; }
    [Svelto.IoC.Inject]
    public ICommandFactory ObjectBuilder { private get; set; }

    public void CheckCubeType(CubeTypeID cubeType, Action onContinue)
    {
        bool isMegabot = IsMegabot(cubeType);

        // Only megabot cube types reach the server; any other cube continues synchronously without
        // a request.
        if (isMegabot)
        {
            RequestChatData(response =>
            {
                if (response.HasPlatoon())
                    ShowWarning(onContinue, null, ServerOperationCode.PLACE_CUBE_MAKES_MEGABOT);
                else if (onContinue != null)
                    onContinue();
            });
        }
        else if (onContinue != null)
        {
            onContinue();
        }
    }

    public void CheckGarageSwitch(Dictionary<uint, uint> cubeCounts, Action onContinue, Action onCancel)
    {
        // Unlike CheckCubeType, this always asks the server first and scans the cube counts only
        // when the reply turns the warning on.
        RequestChatData(response =>
        {
            if (response.HasPlatoon())
            {
                if (IsMegabot(cubeCounts))
                    ShowWarning(onContinue, onCancel, ServerOperationCode.SWITCH_GARAGE_TO_MEGABOT);
                else if (onContinue != null)
                    onContinue();
            }
            else if (onContinue != null)
            {
                onContinue();
            }
        });
    }

    private bool IsMegabot(Dictionary<uint, uint> cubeCounts)
    {
        foreach (KeyValuePair<uint, uint> entry in cubeCounts)
        {
            // Zero counts are skipped, so {5:0, 7:3} tests only type 7.
            if (entry.Value > 0 && IsMegabot((CubeTypeID)entry.Key))
                return true;
        }

        return false;
    }

    private bool IsMegabot(CubeTypeID cubeType)
    {
        bool first = CubeRules.IsPilotSeat(cubeType);
        bool second = CubeRules.IsMegabot(cubeType);
        // A cube counts as megabot only when both CubeRules.IsPilotSeat and CubeRules.IsMegabot are true for it.
        return first && second;
    }

    private void ShowWarning(Action onConfirm, Action onCancel, ServerOperationCode code)
    {
        GenericErrorData errorData = new GenericErrorData(
            LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(code),
            LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(code),
            LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85277330)),
            LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85277327)),
            () =>
            {
                // Confirming runs ServiceStartCommand before the caller's continuation.
                ObjectBuilder.Build<ServiceStartCommand>().Execute();
                if (onConfirm != null)
                    onConfirm();
            },
            () =>
            {
                if (onCancel != null)
                    onCancel();
            });

        ErrorDisplay.ShowError(errorData);
    }

    /// <summary>
    /// Request failures go to ShowStandardErrorWindow, so on failure neither onContinue nor
    /// onCancel is called.
    /// </summary>
    private void RequestChatData(Action<ChatMessage> onResponse)
    {
        ((Svelto.ServiceLayer.IServiceRequestFactory)ServiceRequests).Create<ChatDataRequest>()
            .SetAnswer(new Svelto.ServiceLayer.ServiceAnswer<ChatMessage>(onResponse, ErrorWindow.ShowStandardErrorWindow))
            .Execute();
    }
}
