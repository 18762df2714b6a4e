/*
 * The mothership scene's social part: the HUD chat with its log labels, channel tab and chat
 * input (the chat screen shows and hides it), the friends panel, the platoon panel with its
 * blocker, and the platoon invite pop-up, each panel with the name input and the buttons wired to
 * its On...Clicked methods. The pop-up starts hidden.
 */
using UnityEngine;

public static partial class SceneTable
{
    /* The HUD chat, in the mothership and in the multiplayer battle. */
    static void HudChat(GameObject root)
    {
        GameObject chatObject = Child(root, "HUDChat");
        HUDChatWidget chat = chatObject.AddComponent<HUDChatWidget>();
        chat.panel = chatObject.AddComponent<UIPanel>();
        chat.tabText = Child(chatObject, "Tab").AddComponent<UILabel>();
        chat.serverText = new UILabel[5];
        for (int i = 0; i < chat.serverText.Length; i++)
        {
            chat.serverText[i] = Child(chatObject, "Line" + i).AddComponent<UILabel>();
        }
        chat.editText = Child(chatObject, "Input").AddComponent<ChatInput>();
    }

    static void BuildSocial(GameObject root)
    {
        HudChat(root);

        GameObject friendsObject = Child(root, "Friends");
        FriendLayout friends = friendsObject.AddComponent<FriendLayout>();
        friends.nameInput = Child(friendsObject, "NameInput").AddComponent<UIInput>();
        friends.friendsLabel = Child(friendsObject, "FriendList").AddComponent<UILabel>();
        friends.messageLabel = Child(friendsObject, "Message").AddComponent<UILabel>();
        Button(friendsObject, "AddButton", friends.OnAddClicked);
        Button(friendsObject, "AcceptButton", friends.OnAcceptClicked);
        Button(friendsObject, "DeclineButton", friends.OnDeclineClicked);
        Button(friendsObject, "CancelButton", friends.OnCancelClicked);
        Button(friendsObject, "RemoveButton", friends.OnRemoveClicked);
        Button(friendsObject, "ChatButton", friends.OnChatClicked);

        GameObject platoonObject = Child(root, "Platoon");
        PlatoonLayout platoon = platoonObject.AddComponent<PlatoonLayout>();
        platoon.nameInput = Child(platoonObject, "NameInput").AddComponent<UIInput>();
        platoon.membersLabel = Child(platoonObject, "Members").AddComponent<UILabel>();
        platoon.invitesLabel = Child(platoonObject, "Invites").AddComponent<UILabel>();
        platoon.statusLabel = Child(platoonObject, "Status").AddComponent<UILabel>();
        platoon.messageLabel = Child(platoonObject, "Message").AddComponent<UILabel>();
        Button(platoonObject, "InviteButton", platoon.OnInviteClicked);
        Button(platoonObject, "KickButton", platoon.OnKickClicked);
        Button(platoonObject, "LeaveButton", platoon.OnLeaveClicked);
        Button(platoonObject, "AcceptButton", platoon.OnAcceptClicked);
        Button(platoonObject, "DeclineButton", platoon.OnDeclineClicked);
        Button(platoonObject, "DeclineAllButton", platoon.OnDeclineAllClicked);
        Child(platoonObject, "Blocker").AddComponent<PlatoonBlocker>();

        GameObject popupObject = Child(root, "PlatoonInvitePopup");
        PlatoonInvitePopup popup = popupObject.AddComponent<PlatoonInvitePopup>();
        popup.inviterLabel = Child(popupObject, "Inviter").AddComponent<UILabel>();
        Button(popupObject, "AcceptButton", popup.OnAcceptClicked);
        Button(popupObject, "DeclineButton", popup.OnDeclineClicked);
        Button(popupObject, "IgnoreButton", popup.OnIgnoreClicked);
        popupObject.SetActive(false);
    }
}
