/*
 * The friends panel: the friend list, each name with its link state and whether that player is
 * online, and the last message from the friend list manager. Its buttons (wired to the On...Clicked
 * methods) act on the name typed in its input.
 */
using System.Collections.Generic;
using System.Text;
using Svelto.IoC;
using UnityEngine;

public class FriendLayout : MonoBehaviour, IInjectable
{
    public UIInput nameInput;
    public UILabel friendsLabel;
    public UILabel messageLabel;

    [Inject]
    internal FriendListManager Friends { private get; set; }

    public void OnDependenciesInjected()
    {
        Friends.BindView(this);
    }

    private void OnDestroy()
    {
        if (Friends != null)
        {
            Friends.UnbindView();
        }
    }

    /// <summary>Shows the message; listError shows it in place of the list, which could not load.</summary>
    internal void ShowMessage(string message, bool listError)
    {
        if (listError)
        {
            friendsLabel.text = message;
        }
        else
        {
            messageLabel.text = message;
        }
    }

    internal void SetFriends(IList<FriendEntry> friends)
    {
        StringBuilder text = new StringBuilder();
        foreach (FriendEntry friend in friends)
        {
            text.Append(friend.GetName()).Append(" [").Append(friend.GetStatus()).Append(']');
            if (friend.IsOnline())
            {
                text.Append(" +");
            }
            text.Append('\n');
        }
        friendsLabel.text = text.ToString();
    }

    public void OnAddClicked()
    {
        Friends.AddFriend(nameInput.value);
    }

    public void OnAcceptClicked()
    {
        Friends.AcceptInvite(nameInput.value);
    }

    public void OnDeclineClicked()
    {
        Friends.DeclineInvite(nameInput.value);
    }

    public void OnCancelClicked()
    {
        Friends.CancelInvite(nameInput.value);
    }

    public void OnRemoveClicked()
    {
        Friends.RemoveFriend(nameInput.value);
    }

    public void OnChatClicked()
    {
        Friends.RequestPrivateChannel(nameInput.value);
    }
}
