/*
 * Keeps the local player's friend list in step with a friend service and a message hub, and pushes
 * it to an optional bound layout. After framework start it registers a screen-shown callback and
 * requests the list. It also waits for the chat widget to be bound before it creates the message
 * hub, subscribes to pushed messages and re-requests the list on each connection. User actions
 * check the cached list locally first, then send a service request whose answer replaces the whole
 * cached list. Each replacement is followed by RefreshState, which redraws the view, prunes
 * private chat channels and fires the state listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Mothership;
using Svelto.Context;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;

internal sealed class FriendListManager : IWaitForFrameworkDestruction, IWaitForFrameworkInitialization {
   private FriendLayout friendLayout;
   /// <summary>
   /// Blocks AddFriend from starting a second send-friend request while one is outstanding; both
   /// the success and failure callbacks clear it.
   /// </summary>
   private bool isSendingRequest;
   /// <summary>
   /// Replaced wholesale by each service answer or pushed message, never edited in place here, so
   /// lookups always read the latest server snapshot.
   /// </summary>
   private IList<FriendEntry> friends;
   /// <summary>
   /// Stays null until the chat widget is bound and is set back to null on destruction;
   /// IsSessionConnected relies on this.
   /// </summary>
   private MessageHub messageHub;
   /// <summary>
   /// All four events start as empty delegates in the constructor, so raising them never needs a
   /// null check.
   /// </summary>
   private Action onFriendsChanged;
   private Action onStateChanged;
   private Action<string> onFriendUpdated;
   private Action<string> onUserRemoved;
   private ChatController chatController;
   private SocialScreenComponent socialScreen;
   private FriendRequestService friendRequestService;
   private IMapModel mapModel;
   private ICommandFactory commandFactory;

   public FriendListManager() {
      this.friends = new List<FriendEntry>();
      this.onFriendsChanged = delegate {};
      this.onStateChanged = delegate {};
      this.onFriendUpdated = delegate {};
      this.onUserRemoved = delegate {};
   }

   /// <summary>
   /// Synchronized locks on the instance, so concurrent add and remove calls cannot lose a
   /// subscription while the multicast delegate is being rebuilt.
   /// </summary>
   [MethodImpl(MethodImplOptions.Synchronized)]
   public void AddFriendsChangedListener(Action listener) {
      this.onFriendsChanged += listener;
   }

   [MethodImpl(MethodImplOptions.Synchronized)]
   public void RemoveFriendsChangedListener(Action listener) {
      this.onFriendsChanged -= listener;
   }

   [MethodImpl(MethodImplOptions.Synchronized)]
   public void AddStateChangedListener(Action listener) {
      this.onStateChanged += listener;
   }

   [MethodImpl(MethodImplOptions.Synchronized)]
   public void RemoveStateChangedListener(Action listener) {
      this.onStateChanged -= listener;
   }

   [MethodImpl(MethodImplOptions.Synchronized)]
   public void AddFriendUpdatedListener(Action<string> listener) {
      this.onFriendUpdated += listener;
   }

   [MethodImpl(MethodImplOptions.Synchronized)]
   public void RemoveFriendUpdatedListener(Action<string> listener) {
      this.onFriendUpdated -= listener;
   }

   [MethodImpl(MethodImplOptions.Synchronized)]
   public void AddUserRemovedListener(Action<string> listener) {
      this.onUserRemoved += listener;
   }

   [MethodImpl(MethodImplOptions.Synchronized)]
   public void RemoveUserRemovedListener(Action<string> listener) {
      this.onUserRemoved -= listener;
   }

   /// <summary>
   /// Filled by the IoC container before OnFrameworkInitialized. The getter is private, so only
   /// this class reads the ChatController it holds.
   /// </summary>
   [Inject]
   public ChatController LocalStorage {
      private get {
         return this.chatController;
      }
      set {
         this.chatController = value;
      }
   }

   [Inject]
   public SocialScreenComponent FrameworkNotifier {
      private get {
         return this.socialScreen;
      }
      set {
         this.socialScreen = value;
      }
   }

   [Inject]
   public FriendRequestService ServiceRequests {
      private get {
         return this.friendRequestService;
      }
      set {
         this.friendRequestService = value;
      }
   }

   [Inject]
   public IMapModel SessionFactory {
      private get {
         return this.mapModel;
      }
      set {
         this.mapModel = value;
      }
   }

   [Inject]
   public ICommandFactory ComponentBuilder {
      private get {
         return this.commandFactory;
      }
      set {
         this.commandFactory = value;
      }
   }

   public bool IsSessionConnected() {
      // Returns false before the chat widget is bound and after OnFrameworkDestroyed, because the
      // hub is null in both cases.
      return this.messageHub != null && this.messageHub.IsConnected();
   }

   public void OnFrameworkInitialized() {
      // Each time the screen is shown, the cached list is redrawn and stale channels are pruned.
      this.FrameworkNotifier.AddShowCallback(new Action(this.OnScreenShown));
      TaskRunner.Instance.Run(this.WaitForChatAndConnect(), true);
      // The first list request does not wait for the hub; a second one follows when the hub
      // connects.
      this.RequestFriendList();
   }

   private IEnumerator WaitForChatAndConnect() {
      // Polls once per frame until the chat widget is bound, so the hub is never created before
      // chat can accept channels.
      while (!this.LocalStorage.IsWidgetBound()) {
         yield return null;
      }

      this.messageHub = this.SessionFactory.CreateMessageHub();
      // Every connection, including reconnections, triggers a full list request, so the cache
      // catches up on anything missed while disconnected.
      this.messageHub.AddConnectionListener(new Action(this.RequestFriendList));
      this.SubscribeToMessages();
   }

   public void OnFrameworkDestroyed() {
      if (this.FrameworkNotifier != null) {
         // A delegate built from the same method and instance compares equal, so this matches the
         // callback added in OnFrameworkInitialized.
         this.FrameworkNotifier.RemoveShowCallback(new Action(this.OnScreenShown));
      }

      if (this.messageHub != null) {
         this.messageHub.Disconnect();
         // Clearing the field makes IsSessionConnected return false from here on.
         this.messageHub = null;
      }
   }

   public void BindView(FriendLayout layout) {
      // Draws the current cache right away, so a newly bound layout is not empty until the next
      // update.
      this.friendLayout = layout;
      this.UpdateView();
   }

   public void UnbindView() {
      this.friendLayout = null;
   }

   /// <summary>
   /// Checks run in this order: name normalization (which may rewrite username through ref), the
   /// in-flight guard, self, the 200-entry cap, then an existing entry. While a request is in
   /// flight the call returns silently. For example, with 200 cached entries MAX_FRIENDS is shown
   /// and nothing is sent.
   /// </summary>
   public void AddFriend(string username) {
      if (!NameSanitizer.TryNormalizeName(ref username)) {
         this.friendLayout.ShowMessage(LocalizedStringTable<SingletonHolder>.GetInstance().GetReason(FriendErrorCode.INVALID_USERNAME), false);
         return;
      }

      if (!this.isSendingRequest) {
         if (IsLocalUser(username)) {
            this.friendLayout.ShowMessage(LocalizedStringTable<SingletonHolder>.GetInstance().GetReason(FriendErrorCode.USER_IS_SELF), false);
         } else if (this.friends.Count >= 200) {
            this.friendLayout.ShowMessage(LocalizedStringTable<SingletonHolder>.GetInstance().GetReason(FriendErrorCode.MAX_FRIENDS), false);
         } else {
            FriendEntry existing = this.friends.Where(delegate(FriendEntry o) {
               return o.GetUsername() == username;
            }).FirstOrDefault<FriendEntry>();
            // Any existing entry that is not Accepted is reported as an invite already sent,
            // including an invite pending from that user.
            if (existing != null) {
               FriendErrorCode reason;
               if (existing.GetStatus() == FriendStatus.Accepted) {
                  reason = FriendErrorCode.ALREADY_FRIENDS;
               } else {
                  reason = FriendErrorCode.INVITE_ALREADY_SENT;
               }

               this.friendLayout.ShowMessage(LocalizedStringTable<SingletonHolder>.GetInstance().GetReason(reason), false);
            } else {
               // A success replaces the cache through OnFriendRequestSent, and a failure goes
               // through OnFriendRequestFailed.
               IServiceRequest request = ((IServiceRequestFactory)this.ServiceRequests).Create<SendFriendRequest, string>(username).SetAnswer(new ServiceAnswer<IList<FriendEntry>>(this.OnFriendRequestSent, this.OnFriendRequestFailed));
               request.Execute();
               this.isSendingRequest = true;
               AnalyticsEvents.LogPlayTimeShort();
            }
         }
      }
   }

   /// <summary>
   /// Valid only for an entry in InvitePending. An unknown user or any other status shows
   /// UNEXPECTED_ERROR and sends nothing.
   /// </summary>
   public void AcceptInvite(string username) {
      if (IsLocalUser(username)) {
         this.friendLayout.ShowMessage(LocalizedStringTable<SingletonHolder>.GetInstance().GetReason(FriendErrorCode.USER_IS_SELF), false);
      } else {
         FriendEntry entry = this.friends.Where(delegate(FriendEntry o) {
            return o.GetUsername() == username;
         }).FirstOrDefault<FriendEntry>();
         if (entry != null && entry.GetStatus() == FriendStatus.InvitePending) {
            IServiceRequest request = ((IServiceRequestFactory)this.ServiceRequests).Create<SendInviteRequest, string>(username).SetAnswer(new ServiceAnswer<IList<FriendEntry>>(delegate(IList<FriendEntry> list) {
               this.OnInviteAccepted(username, list);
            }, this.OnRequestFailed));
            request.Execute();
            // Fired before the answer arrives, and fired again by OnInviteAccepted on success, so
            // listeners see this username twice.
            this.onUserRemoved(username);
            AnalyticsEvents.LogPlayTimeLong();
         } else {
            this.friendLayout.ShowMessage(LocalizedStringTable<SingletonHolder>.GetInstance().GetReason(FriendErrorCode.UNEXPECTED_ERROR), false);
         }
      }
   }

   /// <summary>
   /// Valid only for an entry in InviteSent. A success goes through OnFriendRemoved, which also
   /// drops the user from chat.
   /// </summary>
   public void CancelInvite(string username) {
      if (IsLocalUser(username)) {
         this.friendLayout.ShowMessage(LocalizedStringTable<SingletonHolder>.GetInstance().GetReason(FriendErrorCode.USER_IS_SELF), false);
      } else {
         FriendEntry entry = this.friends.Where(delegate(FriendEntry o) {
            return o.GetUsername() == username;
         }).FirstOrDefault<FriendEntry>();
         if (entry != null && entry.GetStatus() == FriendStatus.InviteSent) {
            IServiceRequest request = ((IServiceRequestFactory)this.ServiceRequests).Create<CancelInviteRequest, string>(username).SetAnswer(new ServiceAnswer<IList<FriendEntry>>(delegate(IList<FriendEntry> list) {
               this.OnInviteCancelled(username, list);
            }, this.OnRequestFailed));
            request.Execute();
            this.onUserRemoved(username);
            AnalyticsEvents.LogTimeBandShort();
         } else {
            this.friendLayout.ShowMessage(LocalizedStringTable<SingletonHolder>.GetInstance().GetReason(FriendErrorCode.UNEXPECTED_ERROR), false);
         }
      }
   }

   /// <summary>
   /// Unlike accept, cancel and remove, this fires onUserRemoved only when the answer succeeds,
   /// through OnFriendRemoved.
   /// </summary>
   public void DeclineInvite(string username) {
      if (IsLocalUser(username)) {
         this.friendLayout.ShowMessage(LocalizedStringTable<SingletonHolder>.GetInstance().GetReason(FriendErrorCode.USER_IS_SELF), false);
      } else {
         FriendEntry entry = this.friends.Where(delegate(FriendEntry o) {
            return o.GetUsername() == username;
         }).FirstOrDefault<FriendEntry>();
         if (entry != null && entry.GetStatus() == FriendStatus.InvitePending) {
            IServiceRequest request = ((IServiceRequestFactory)this.ServiceRequests).Create<DeclineInviteRequest, string>(username).SetAnswer(new ServiceAnswer<IList<FriendEntry>>(delegate(IList<FriendEntry> list) {
               this.OnInviteDeclined(username, list);
            }, this.OnRequestFailed));
            request.Execute();
            AnalyticsEvents.LogTimeBandLong();
         } else {
            this.friendLayout.ShowMessage(LocalizedStringTable<SingletonHolder>.GetInstance().GetReason(FriendErrorCode.UNEXPECTED_ERROR), false);
         }
      }
   }

   /// <summary>
   /// Valid only for an Accepted entry. A success also removes the user from the chat controller.
   /// </summary>
   public void RemoveFriend(string username) {
      if (IsLocalUser(username)) {
         this.friendLayout.ShowMessage(LocalizedStringTable<SingletonHolder>.GetInstance().GetReason(FriendErrorCode.USER_IS_SELF), false);
      } else {
         FriendEntry entry = this.friends.Where(delegate(FriendEntry o) {
            return o.GetUsername() == username;
         }).FirstOrDefault<FriendEntry>();
         if (entry != null && entry.GetStatus() == FriendStatus.Accepted) {
            IServiceRequest request = ((IServiceRequestFactory)this.ServiceRequests).Create<IRemoveFriendRequest, string>(username).SetAnswer(new ServiceAnswer<IList<FriendEntry>>(delegate(IList<FriendEntry> list) {
               this.OnFriendRemoved(username, list);
            }, this.OnRequestFailed));
            request.Execute();
            this.onUserRemoved(username);
            AnalyticsEvents.LogTimeBandLong();
         } else {
            this.friendLayout.ShowMessage(LocalizedStringTable<SingletonHolder>.GetInstance().GetReason(FriendErrorCode.UNEXPECTED_ERROR), false);
         }
      }
   }

   /// <summary>
   /// No local checks are made here. A success builds and stores the shared channel name, and a
   /// failure opens the standard error window.
   /// </summary>
   public void RequestPrivateChannel(string username) {
      ((IServiceRequestFactory)this.ServiceRequests).Create<PrivateChannelRequest, string>(username).SetAnswer(new ServiceAnswer(delegate {
         this.OnPrivateChannelCreated(username);
      }, ErrorWindow.ShowStandardErrorWindow)).Execute();
   }

   /// <summary>
   /// Returns true only when an entry exists and is online. Its status is not checked, so an online
   /// entry with a pending invite also counts.
   /// </summary>
   public bool HasAcceptedFriend(string username) {
      FriendEntry entry = this.friends.Where(delegate(FriendEntry g) {
         return g.GetUsername() == username;
      }).FirstOrDefault<FriendEntry>();
      return entry != null && entry.IsOnline();
   }

   public void OpenFriendsPanel() {
      this.ComponentBuilder.Build<ProgressSaveCommand>().Execute();
   }

   public void OpenChatWindow(string username) {
      this.ComponentBuilder.Build<SendStringCommand>(username).Execute();
   }

   /// <summary>
   /// On failure, only UNEXPECTED_ERROR is reported. The message is shown only while a layout is
   /// bound, and here ShowMessage gets true where every other caller passes false.
   /// </summary>
   private void RequestFriendList() {
      FriendListRequest request = ((IServiceRequestFactory)this.ServiceRequests).Create<FriendListRequest>();
      request.SetAnswer(new ServiceAnswer<IList<FriendEntry>>(this.OnFriendListReceived, delegate(ServiceBehaviour behaviour) {
         FriendErrorCode reason = (behaviour as PhotonOperation).GetErrorCode();
         if (reason == FriendErrorCode.UNEXPECTED_ERROR) {
            ErrorReporter.ReportError(behaviour.errorTitle, behaviour.errorBody, null, (Dictionary<string, string>)null);
         }

         if (this.friendLayout != null) {
            this.friendLayout.ShowMessage(LocalizedStringTable<SingletonHolder>.GetInstance().GetReason(reason), true);
         }
      }));
      request.ForceRefresh();
      request.Execute();
   }

   private void LogChannelError(Exception exception) {
      Utility.Console.LogError(StringResolver.ResolveString(85278443));
   }

   /// <summary>
   /// Stores the channel in the shared SettingsDefaults.lookup under the username.
   /// RemoveStaleChannels later prunes these entries, and a pushed message reaches this method as
   /// well.
   /// </summary>
   private void OnPrivateChannelCreated(string username) {
      string channelName = this.BuildChannelName(username);
      SettingsDefaults.lookup[username] = channelName;
      this.LocalStorage.AddFriend(username, channelName, true);
      Utility.Console.Log(StringResolver.ResolveString(85278338) + channelName + StringResolver.ResolveString(85278380) + username);
   }

   /// <summary>
   /// Only the full-list answer re-announces every pending invite. The view and state refresh
   /// first, so those listeners read the new cache.
   /// </summary>
   private void OnFriendListReceived(IList<FriendEntry> list) {
      this.friends = list;
      this.RefreshState();
      this.NotifyPendingInvites();
      this.onFriendsChanged();
      AnalyticsEvents.LogIntValue(this.friends.Count);
   }

   /// <summary>
   /// Each subscription is keyed by a message type. LabeledItems carries the affected username in
   /// Label and the replacement list in Items.
   /// </summary>
   private void SubscribeToMessages() {
      ((MessageBus)this.messageHub).Subscribe<FriendsUpdatedMessage, LabeledItems>(delegate(LabeledItems message) {
         this.OnFriendInviteReceived(message.Label, message.Items);
      });
      ((MessageBus)this.messageHub).Subscribe<IUserProvider, LabeledItems>(delegate(LabeledItems message) {
         this.OnInviteCancelled(message.Label, message.Items);
      });
      ((MessageBus)this.messageHub).Subscribe<IRankProvider, LabeledItems>(new Action<LabeledItems>(this.OnFriendRemovedMessage));
      ((MessageBus)this.messageHub).Subscribe<IPlayerStateProvider, LabeledItems>(new Action<LabeledItems>(this.OnInviteDeclinedMessage));
      ((MessageBus)this.messageHub).Subscribe<FriendInviteMessage, LabeledItems>(new Action<LabeledItems>(this.OnInviteAcceptedMessage));
      ((MessageBus)this.messageHub).Subscribe<IShopProvider, IList<FriendEntry>>(new Action<IList<FriendEntry>>(this.OnFriendListUpdated));
      ((MessageBus)this.messageHub).Subscribe<IConfigProvider, IList<FriendEntry>>(new Action<IList<FriendEntry>>(this.OnFriendStatusChanged));
      ((MessageBus)this.messageHub).Subscribe<IScoreProvider, string>(delegate(string username) {
         this.OnPrivateChannelCreated(username);
      });
   }

   /// <summary>
   /// Clears the in-flight guard, so AddFriend accepts a new request after this.
   /// </summary>
   private void OnFriendRequestSent(IList<FriendEntry> list) {
      this.friends = list;
      this.isSendingRequest = false;
      this.RefreshState();
   }

   /// <summary>
   /// Listeners receive the username only after the view already shows the new list.
   /// </summary>
   private void OnFriendInviteReceived(string username, IList<FriendEntry> list) {
      this.friends = list;
      this.RefreshState();
      this.onFriendUpdated(username);
   }

   private void OnFriendAcceptedAndNotify(string username, IList<FriendEntry> list) {
      this.OnInviteAccepted(username, list);
      this.onUserRemoved(username);
      this.onFriendsChanged();
   }

   private void OnInviteAcceptedByOther(string username, IList<FriendEntry> list) {
      this.OnInviteAccepted(username, list);
   }

   /// <summary>
   /// Shared by the local accept answer and the accepted-by-other message.
   /// </summary>
   private void OnInviteAccepted(string username, IList<FriendEntry> list) {
      this.friends = list;
      this.onUserRemoved(username);
      this.RefreshState();
      this.onFriendsChanged();
   }

   /// <summary>
   /// Shared by cancel, decline and remove, from both request answers and pushed messages. It drops
   /// the user from chat before refreshing state.
   /// </summary>
   private void OnFriendRemoved(string username, IList<FriendEntry> list) {
      this.friends = list;
      this.onUserRemoved(username);
      this.LocalStorage.RemoveFriend(username);
      this.RefreshState();
      this.onFriendsChanged();
   }

   private void OnInviteCancelled(string username, IList<FriendEntry> list) {
      this.OnFriendRemoved(username, list);
   }

   private void OnInviteDeclined(string username, IList<FriendEntry> list) {
      this.OnFriendRemoved(username, list);
   }

   /// <summary>
   /// Unlike the other handlers, this one fires onFriendsChanged before RefreshState, so listeners
   /// run before the redraw and channel pruning.
   /// </summary>
   private void OnFriendListUpdated(IList<FriendEntry> list) {
      this.friends = list;
      this.onFriendsChanged();
      this.RefreshState();
   }

   private void OnFriendStatusChanged(IList<FriendEntry> list) {
      this.friends = list;
      this.onFriendsChanged();
      this.RefreshState();
   }

   /// <summary>
   /// Clears the guard before reporting, so a failed send does not block later AddFriend calls.
   /// </summary>
   private void OnFriendRequestFailed(ServiceBehaviour behaviour) {
      this.isSendingRequest = false;
      this.OnRequestFailed(behaviour);
   }

   /// <summary>
   /// UNEXPECTED_ERROR opens the modal error window with a cancel option that does nothing. Other
   /// codes are shown inline on the layout.
   /// </summary>
   private void OnRequestFailed(ServiceBehaviour behaviour) {
      FriendErrorCode reason = (behaviour as PhotonOperation).GetErrorCode();
      if (reason == FriendErrorCode.UNEXPECTED_ERROR) {
         behaviour.SetAlternativeBehaviourAsCancel(delegate {}, StringResolver.ResolveString(85309124));
         ErrorWindow.ShowStandardErrorWindow(behaviour);
      } else {
         this.friendLayout.ShowMessage(LocalizedStringTable<SingletonHolder>.GetInstance().GetReason(reason), false);
      }
   }

   /// <summary>
   /// The view is redrawn before pruning, and state listeners fire last, after both have run.
   /// </summary>
   private void RefreshState() {
      this.UpdateView();
      this.RemoveStaleChannels();
      this.onStateChanged();
   }

   /// <summary>
   /// A channel is stale when its user is missing, offline or not Accepted. For example, a friend
   /// going offline loses their channel at the next refresh. Keys are collected first because
   /// removing them while enumerating Keys would invalidate the enumerator.
   /// </summary>
   private void RemoveStaleChannels() {
      List<string> staleUsers = new List<string>();

      foreach (string key in SettingsDefaults.lookup.Keys) {
         // Copies the loop variable into a local so the lambda captures this iteration's value.
         string username = key;
         FriendEntry entry = this.friends.Where(delegate(FriendEntry a) {
            return a.GetUsername() == username;
         }).FirstOrDefault<FriendEntry>();
         if (entry == null || !entry.IsOnline() || entry.GetStatus() != FriendStatus.Accepted) {
            staleUsers.Add(username);
         }
      }

      foreach (string staleUser in staleUsers) {
         // Both the chat controller entry and the lookup entry are removed, so the two stay
         // consistent.
         this.LocalStorage.RemoveFriend(staleUser);
         SettingsDefaults.lookup.Remove(staleUser);
      }
   }

   private int CountPendingInvites() {
      return this.friends.Where(delegate(FriendEntry a) {
         return a.GetStatus() == FriendStatus.InvitePending;
      }).Count<FriendEntry>();
   }

   private void NotifyPendingInvites() {
      foreach (FriendEntry entry in this.friends) {
         if (entry.GetStatus() == FriendStatus.InvitePending) {
            this.onFriendUpdated(entry.GetUsername());
         }
      }
   }

   private void NotifyUserRemoved(string username) {
      this.onUserRemoved(username);
   }

   private void OnUserChanged(string username) {
      this.RefreshView();
   }

   private void RefreshView() {
      this.UpdateView();
   }

   private void UpdateView() {
      if (this.friendLayout != null) {
         this.friendLayout.SetFriends(this.friends);
      }
   }

   private void OnScreenShown() {
      this.RefreshState();
   }

   /// <summary>
   /// Orders the two names so both players derive the same channel. With local "bob" and friend
   /// "alice", "bob".CompareTo("alice") &gt; 0 gives "bobalice" plus the suffix. From alice's side,
   /// "alice" sorts before "bob", so username + local also gives "bobalice". CompareTo is
   /// culture-sensitive.
   /// </summary>
   private string BuildChannelName(string username) {
      string localUser = FriendListManager.GetLocalUsername();
      string channelName = string.Empty;
      if (localUser.CompareTo(username) > 0) {
         channelName = localUser + username + StringResolver.ResolveString(85277017);
      } else {
         channelName = username + localUser + StringResolver.ResolveString(85277017);
      }

      return channelName;
   }

   /// <summary>
   /// The session user id with the prefix stripped.
   /// </summary>
   private static string GetLocalUsername() {
      return FriendListManager.StripUserPrefix(PlayerIOSession.GetInstance().GetUserId());
   }

   /// <summary>
   /// Case-insensitive, so "Bob" and "bob" both count as self. The friend lookups elsewhere use ==,
   /// which is case-sensitive.
   /// </summary>
   private static bool IsLocalUser(string username) {
      string localUser = FriendListManager.GetLocalUsername();
      return string.Compare(username, localUser, true) == 0;
   }

   private static string AddUserPrefix(string username) {
      return !username.StartsWith(StringResolver.ResolveString(85319259)) ? StringResolver.ResolveString(85319259) + username : username;
   }

   /// <summary>
   /// Strips the prefix once if present; other ids are returned as they are.
   /// </summary>
   private static string StripUserPrefix(string userId) {
      string prefix = StringResolver.ResolveString(85319259);
      return !userId.StartsWith(prefix) ? userId : userId.Substring(prefix.Length);
   }

   /// <summary>
   /// Adapts the pushed removal message to OnFriendRemoved.
   /// </summary>
   private void OnFriendRemovedMessage(LabeledItems message) {
      this.OnFriendRemoved(message.Label, message.Items);
   }

   private void OnInviteDeclinedMessage(LabeledItems message) {
      this.OnInviteDeclined(message.Label, message.Items);
   }

   /// <summary>
   /// Routed through OnInviteAcceptedByOther, which does the same work as the local accept answer.
   /// </summary>
   private void OnInviteAcceptedMessage(LabeledItems message) {
      this.OnInviteAcceptedByOther(message.Label, message.Items);
   }
}
