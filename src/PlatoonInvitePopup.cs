/*
 * The pop-up that shows a platoon invite: who sent it, with accept, decline and ignore buttons
 * (wired to the On...Clicked methods). Once injected it binds itself to the invite queue and has
 * the platoon presenter queue each invite received.
 */
using Svelto.IoC;
using UnityEngine;

public class PlatoonInvitePopup : MonoBehaviour, IInjectable
{
    public UILabel inviterLabel;

    [Inject]
    internal PlatoonInvitePopupPresenter Invites { private get; set; }

    [Inject]
    internal PlatoonInvitePresenter Platoon { private get; set; }

    public void OnDependenciesInjected()
    {
        Invites.BindPopup(this);
        Platoon.AddInviteReceivedHandler(Invites.QueueInvite);
    }

    private void OnDestroy()
    {
        if (Platoon != null)
        {
            Platoon.RemoveInviteReceivedHandler(Invites.QueueInvite);
        }
    }

    internal void Show(string inviterName)
    {
        inviterLabel.text = inviterName;
        gameObject.SetActive(true);
    }

    internal void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnAcceptClicked()
    {
        Invites.AcceptInvite();
        Hide();
    }

    public void OnDeclineClicked()
    {
        Invites.DeclineInvite();
        Hide();
    }

    public void OnIgnoreClicked()
    {
        Invites.IgnoreInvite();
        Hide();
    }
}
