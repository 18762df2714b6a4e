using UnityEngine;
using Svelto.IoC;
using Svelto.Ticker;

internal sealed class PlatoonInvitePopupPresenter : ITickable, ITickableBase
{
    private enum InviteState
    {
        Idle,
        Pending,
        Shown
    }

    private string _inviterName;
    private InviteState _state;
    private bool _ready;
    private PlatoonInvitePopup _popup;

    [Inject]
    internal PlatoonInvitePresenter InviteApi { private get; set; }

    public void MarkReady()
    {
        _ready = true;
    }

    public void QueueInvite(string inviterName)
    {
        if (_state == InviteState.Idle)
        {
            _inviterName = inviterName;
            _state = InviteState.Pending;
        }
    }

    public void Tick(float deltaSec)
    {
        if (!_ready)
            return;
        if (_state == InviteState.Pending)
        {
            ShowPopup();
            _state = InviteState.Shown;
        }
    }

    public void BindPopup(PlatoonInvitePopup popup)
    {
        _state = InviteState.Idle;
        _popup = popup;
    }

    public void AcceptInvite()
    {
        _state = InviteState.Idle;
        InviteApi.LookUpPlatoonMember(_inviterName);
    }

    public void DeclineInvite()
    {
        _state = InviteState.Idle;
        InviteApi.RequestInvitesFor(_inviterName);
    }

    public void IgnoreInvite()
    {
        _state = InviteState.Idle;
        InviteApi.RefreshInviteList();
    }

    public void HidePopup()
    {
        _state = InviteState.Idle;
        if (_popup != null && _popup.enabled)
            _popup.Hide();
    }

    private void ShowPopup()
    {
        if (_popup != null)
            _popup.Show(_inviterName);
    }
}
