/*
 * The chat of one scene (ConfigKind: the mothership or a battle). Its channels are PlayerIO chat
 * rooms: the scene's room (the mothership room of the player's chat language, or the battle and
 * team rooms of the match), the platoon's room while the player is in one, and a private room with
 * each friend chatting. Lines typed in the HUD widget go to the current channel, or through a
 * slash command to another; lines from the rooms and announcements go into the log the widget
 * shows, newest first, with listed words taken out by the ProfanityFilter. It also passes the
 * platoon's changes on to the parts that follow them (the platoon channel, the lobby state).
 */
using System;
using System.Collections.Generic;
using PlayerIOClient;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;

internal sealed class ChatController : IInjectable
{
    /// <summary>The PlayerIO message type of a chat line: channel kind, sender, text.</summary>
    private const string ChatLineType = "ChatLine";

    private const int MaxLogEntries = 50;

    private readonly ConfigKind config;
    private readonly MachineInputBuffer log = new MachineInputBuffer();
    private readonly List<Channel> channels = new List<Channel>();
    private readonly HashSet<string> connectedRooms = new HashSet<string>();
    private int currentChannel;
    private string roomVariant;
    private HUDChatWidget widget;
    private Action<ChatMessage> messageListeners = delegate { };

    public ChatController(ConfigKind config)
    {
        this.config = config;
    }

    [Inject]
    internal FriendRequestService SocialRequests { private get; set; }

    [Inject]
    internal IServiceRequestFactory Requests { private get; set; }

    [Inject]
    internal ProfanityFilter Filter { private get; set; }

    /// <summary>
    /// Loads the chat settings, then sets the filter to the player's chat language and joins the
    /// scene's rooms.
    /// </summary>
    public void OnDependenciesInjected()
    {
        Requests.Create<IChatSettingsRequest>().SetAnswer(new ServiceAnswer<ClientSettings>(OnChatSettings, ErrorWindow.ShowStandardErrorWindow)).Execute();
    }

    private void OnChatSettings(ClientSettings settings)
    {
        roomVariant = settings.Locale;
        Filter.Initialize(roomVariant);
        if (config == ConfigKind.Battle)
        {
            OpenChannel(SessionKind.Simulation, GameTime.GameGuid);
            OpenChannel(SessionKind.SimulationTeam, GameTime.GameGuid + StringResolver.ResolveString(85325951) + GameTime.GetLocalTeam());
        }
        else
        {
            RoomManager.Instance().JoinRoom(SessionKind.Mothership.ToString(), roomVariant, roomId => OpenChannel(SessionKind.Mothership, roomId));
        }
    }

    // The HUD widget.

    internal void BindWidget(HUDChatWidget chatWidget)
    {
        widget = chatWidget;
        Refresh();
    }

    public void UnbindWidget()
    {
        widget = null;
    }

    public bool IsWidgetBound()
    {
        return widget != null;
    }

    public void ToggleChat()
    {
        if (widget != null)
        {
            widget.Show(!widget.isShowing());
        }
    }

    public void SetChatVisible(bool visible)
    {
        if (widget != null)
        {
            widget.SetUIPanelActive(visible);
        }
    }

    internal void Refresh()
    {
        if (widget != null)
        {
            widget.RenderLog(log);
        }
    }

    // Channels.

    public SessionKind GetCurrentChannel()
    {
        return channels.Count == 0 ? SessionKind.Mothership : channels[currentChannel].Kind;
    }

    public int GetChannelCount()
    {
        return channels.Count;
    }

    public void CycleChatChannel(bool focusInput)
    {
        if (channels.Count > 0)
        {
            currentChannel = (currentChannel + 1) % channels.Count;
        }
        if (focusInput && widget != null)
        {
            widget.ForceFocus();
        }
        Refresh();
    }

    /// <summary>True once every channel's room is connected.</summary>
    public bool IsSuppressionComplete()
    {
        return channels.TrueForAll(channel => connectedRooms.Contains(channel.Room.GetRoomType()));
    }

    internal void BeginSuppression(SessionKind kind, string roomId)
    {
        connectedRooms.Add(roomId);
        Refresh();
    }

    internal void EndSuppression(SessionKind kind, string roomId, bool gracefully)
    {
        connectedRooms.Remove(roomId);
        Refresh();
    }

    public void JoinPlatoon(string channelName)
    {
        Channel platoon = FindChannel(SessionKind.Platoon, null);
        if (platoon != null && platoon.Room.GetRoomType() == channelName)
        {
            return;
        }
        LeavePlatoon();
        OpenChannel(SessionKind.Platoon, channelName);
    }

    public void LeavePlatoon()
    {
        CloseChannel(FindChannel(SessionKind.Platoon, null));
    }

    /// <summary>Opens the private channel with a friend; makeCurrent also makes it the current one.</summary>
    public void AddFriend(string username, string channelName, bool makeCurrent)
    {
        if (FindChannel(SessionKind.Friend, username) == null)
        {
            OpenChannel(SessionKind.Friend, channelName).Friend = username;
        }
        if (makeCurrent)
        {
            currentChannel = channels.IndexOf(FindChannel(SessionKind.Friend, username));
            Refresh();
        }
    }

    public void RemoveFriend(string username)
    {
        CloseChannel(FindChannel(SessionKind.Friend, username));
    }

    /// <summary>
    /// Opens the channel in its place (the scene's rooms first, then the platoon's, then the
    /// friends'); the scene's main room becomes the current channel.
    /// </summary>
    private Channel OpenChannel(SessionKind kind, string roomId)
    {
        Channel channel = new Channel(kind, new PlayerIoRoomConnection(this, kind, roomVariant, roomId, true));
        Channel current = channels.Count == 0 || kind == SessionKind.Mothership || kind == SessionKind.Simulation ? channel : channels[currentChannel];
        int place = channels.FindIndex(other => other.Kind > kind);
        channels.Insert(place < 0 ? channels.Count : place, channel);
        currentChannel = channels.IndexOf(current);
        channel.Room.ConnectToRoom();
        Refresh();
        return channel;
    }

    private void CloseChannel(Channel channel)
    {
        if (channel == null)
        {
            return;
        }
        Channel current = channels[currentChannel];
        channels.Remove(channel);
        currentChannel = Math.Max(0, channels.IndexOf(current));
        channel.Room.ReleaseRoom(true);
    }

    private Channel FindChannel(SessionKind kind, string friend)
    {
        return channels.Find(channel => channel.Kind == kind && (friend == null || channel.Friend == friend));
    }

    // Lines.

    /// <summary>
    /// Sends the text to the current channel, or, when a target is named, to the private channel
    /// with that friend.
    /// </summary>
    public void SendChatMessage(string target, string text)
    {
        if (target.Length == 0)
        {
            Send(channels.Count == 0 ? null : channels[currentChannel], target, text);
        }
        else
        {
            Send(FindChannel(SessionKind.Friend, target), target, text);
        }
    }

    /// <summary>
    /// Runs a command typed after a slash: "w name text" whispers to a friend, "p text" speaks
    /// in the platoon channel; anything else is shown back as an error.
    /// </summary>
    public void HandleSlashCommand(string command)
    {
        string[] words = command.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 3 && words[0] == "w")
        {
            SendChatMessage(words[1], words[2]);
        }
        else if (words.Length >= 2 && words[0] == "p")
        {
            Send(FindChannel(SessionKind.Platoon, null), words[0], command.Substring(command.IndexOf(' ') + 1));
        }
        else
        {
            AddLine(GetCurrentChannel(), string.Empty, MessageKind.Error, "/" + command);
        }
    }

    /// <summary>Sends the line on the channel; with no channel, the target is shown as an error.</summary>
    private void Send(Channel channel, string target, string text)
    {
        if (channel == null)
        {
            AddLine(GetCurrentChannel(), string.Empty, MessageKind.Error, target);
            return;
        }
        string sender = PlatoonInvitePresenter.GetLocalUsername();
        channel.Room.SendMessage(Message.Create(ChatLineType, (int)channel.Kind, sender, text));
        AddLine(channel.Kind, sender, KindOf(channel.Kind), text);
    }

    public void PostAnnouncement(string text)
    {
        AddLine(GetCurrentChannel(), string.Empty, MessageKind.System, text);
    }

    internal void HandleServerMessage(Message message)
    {
        if (message.Type == ChatLineType)
        {
            SessionKind kind = (SessionKind)message.GetInt(0);
            AddLine(kind, message.GetString(1), KindOf(kind), message.GetString(2));
        }
    }

    private static MessageKind KindOf(SessionKind kind)
    {
        switch (kind)
        {
            case SessionKind.Friend:
                return MessageKind.Whisper;
            case SessionKind.SimulationTeam:
            case SessionKind.Platoon:
                return MessageKind.Team;
            default:
                return MessageKind.Player;
        }
    }

    private void AddLine(SessionKind kind, string sender, MessageKind messageKind, string text)
    {
        MachineInputBuffer.BufferEntry entry = new MachineInputBuffer.BufferEntry();
        entry.machine = kind;
        entry.playerName = sender;
        entry.input = messageKind;
        entry.timestamp = Time.time;
        entry.label = Filter.Censor(text);
        entry.description = string.Empty;
        entry.extra = string.Empty;
        log.entries.Insert(0, entry);
        if (log.entries.Count > MaxLogEntries)
        {
            log.entries.RemoveAt(log.entries.Count - 1);
        }
        Refresh();
    }

    // The platoon.

    public void RequestChatData(Action<ChatMessage> onData)
    {
        SocialRequests.Create<ChatDataRequest>().SetAnswer(new ServiceAnswer<ChatMessage>(onData, ErrorWindow.ShowStandardErrorWindow)).Execute();
    }

    /// <summary>Asks for the platoon again and passes it to the listeners.</summary>
    public void SendCurrentChannelRequest()
    {
        ChatDataRequest request = SocialRequests.Create<ChatDataRequest>();
        request.ForceRefresh();
        request.SetAnswer(new ServiceAnswer<ChatMessage>(NotifyMessageListeners, ErrorWindow.ShowStandardErrorWindow)).Execute();
    }

    public void AddMessageListener(Action<ChatMessage> listener)
    {
        messageListeners += listener;
    }

    public void RemoveMessageListener(Action<ChatMessage> listener)
    {
        messageListeners -= listener;
    }

    public void NotifyMessageListeners(ChatMessage platoon)
    {
        messageListeners(platoon);
    }

    private sealed class Channel
    {
        public readonly SessionKind Kind;
        public readonly PlayerIoRoomConnection Room;
        public string Friend;

        public Channel(SessionKind kind, PlayerIoRoomConnection room)
        {
            Kind = kind;
            Room = room;
        }
    }
}
