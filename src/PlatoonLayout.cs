/*
 * The platoon panel: the platoon's members with their roles (the leader first), the players whose
 * invites are pending, the platoon's status and the last message from the platoon presenter. Its
 * buttons (wired to the On...Clicked methods) act on the name typed in its input.
 */
using System.Text;
using Svelto.IoC;
using UnityEngine;

public class PlatoonLayout : MonoBehaviour, IInjectable
{
    public UIInput nameInput;
    public UILabel membersLabel;
    public UILabel invitesLabel;
    public UILabel statusLabel;
    public UILabel messageLabel;

    [Inject]
    internal PlatoonInvitePresenter Platoon { private get; set; }

    [Inject]
    internal PlatoonStatusNotifier Status { private get; set; }

    public void OnDependenciesInjected()
    {
        Platoon.SetPlatoonLayout(this);
        Status.PlatoonStatusChanged += ShowStatus;
    }

    private void OnDestroy()
    {
        if (Platoon != null)
        {
            Platoon.ClearPlatoonLayout();
            Status.PlatoonStatusChanged -= ShowStatus;
        }
    }

    private void ShowStatus(PlatoonStatus status)
    {
        statusLabel.text = status.ToString();
    }

    /// <summary>Shows a message.</summary>
    internal void ShowMessage(string message)
    {
        messageLabel.text = message;
    }

    internal void SetInvites(string[] invites)
    {
        invitesLabel.text = invites == null ? string.Empty : string.Join("\n", invites);
    }

    /// <summary>Shows the platoon as the local player sees it.</summary>
    internal void ShowPlatoon(string localUser, ChatMessage platoon)
    {
        StringBuilder text = new StringBuilder();
        if (platoon.HasPlatoon())
        {
            foreach (CubeEntry member in platoon.GetMembers())
            {
                text.Append(member.Name).Append(" [").Append(member.Role).Append(']');
                if (member.Name == platoon.GetLeader())
                {
                    text.Append(" *");
                }
                if (member.Name == localUser)
                {
                    text.Append(" <");
                }
                text.Append('\n');
            }
        }
        membersLabel.text = text.ToString();
    }

    /// <summary>Opens the panel.</summary>
    internal void Open()
    {
        gameObject.SetActive(true);
    }

    public void OnInviteClicked()
    {
        Platoon.InviteByName(nameInput.value);
    }

    public void OnKickClicked()
    {
        Platoon.RequestPlatoonJoin(nameInput.value);
    }

    public void OnLeaveClicked()
    {
        Platoon.RefreshPlatoon();
    }

    public void OnAcceptClicked()
    {
        Platoon.LookUpPlatoonMember(nameInput.value);
    }

    public void OnDeclineClicked()
    {
        Platoon.RequestInvitesFor(nameInput.value);
    }

    public void OnDeclineAllClicked()
    {
        Platoon.RefreshInviteList();
    }
}
