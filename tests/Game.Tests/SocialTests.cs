/*
 * The social jobs: chat (J26), friends (J27) and the platoon (J28). Each test binds the social
 * classes as MainLevel (or, for the battle chat, MainSimulationMultiplayer) binds them, gives the
 * views the objects the scene gives them, acts as the player (typing, clicking) and as the other
 * players (a second PlayerIO client in a chat room, a second Photon client on the social server),
 * and runs the engine's frames. Then the rules the jobs rest on: a line over the throttle, a
 * listed word, an empty line, an invite to oneself, to a full platoon or to a name the sanitizer
 * refuses.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using GameServers;
using PlayerIOClient;
using SocialServiceLayer;
using Svelto.Context;
using Svelto.IoC;
using Svelto.IoC.Extensions;
using Svelto.IoC.Extensions.Context;
using Svelto.ServiceLayer;
using UnityEngine;
using Xunit;

public class SocialTests
{
    const string Player = "player";

    static SocialServer server;

    /* A fresh engine, social server and session; the player logged in to PlayerIO. */
    static void Start()
    {
        EngineHost.Reset();
        PlatoonSession.knr = null;
        PlatoonSession.kns = null;
        PlatoonSession.knt = null;
        PlatoonSession.knu = null;
        SessionState2.chatSettings = null;
        SettingsDefaults.lookup.Clear();
        typeof(GameServiceProxy).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        server = new SocialServer();
        PhotonServerHost.Register(PhotonLobbyConnection.ApplicationName, server);
        foreach (FieldInfo field in typeof(RequestThrottle).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
        {
            field.SetValue(null, field.FieldType == typeof(List<float>) ? new List<float>() : Activator.CreateInstance(field.FieldType));
        }
        typeof(PlayerIOSession).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        typeof(PlatoonInvitePresenter).GetField("cachedUsername", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        bool loggedIn = false;
        PlayerIOSession.GetInstance().RegisterUser(Player, "token", client => loggedIn = true, error => { throw new Exception(error.Message); });
        RunUntil(() => loggedIn);
    }

    static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 900 && !done(); i++)
        {
            EngineHost.Frame();
        }
        Assert.True(done());
    }

    static void RunFrames(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            EngineHost.Frame();
        }
    }

    /* The social bindings of the mothership, as MainLevel makes them. */
    static IContainer Mothership(ContextNotifier notifier)
    {
        IContainer container = new ContextContainer(notifier);
        container.Bind<ChatController>().AsSingle<ChatController>(new ChatController(ConfigKind.Default));
        container.Bind<IServiceRequestFactory>().AsSingle<ServiceRequestFactory2>();
        container.Bind<CommandFactory2>().AsSingle<CommandFactory>();
        container.Bind<IMapNavigator>().AsSingle<TypeRegistry>();
        container.Bind<FriendRequestService>().AsSingle<MapHighlighter>();
        container.Bind<IMapModel>().AsSingle<ServiceFactoryProvider>();
        container.BindSelf<ChatNetworkService>();
        container.BindSelf<PlatoonInvitePresenter>();
        container.BindSelf<PlatoonInvitePresenter2>();
        container.BindSelf<PlatoonStatusNotifier>();
        container.BindSelf<FriendListManager>();
        container.BindSelf<ProfanityFilter>();
        container.BindSelf<ChatScreen>();
        container.BindSelf<LobbyState>();
        container.BindSelf<ConsoleLogRelay>();
        return container;
    }

    /* The scene's Rewired input manager with its player. */
    static void Input()
    {
        GameObject rewired = new GameObject("Rewired Input Manager");
        rewired.SetActive(false);
        rewired.AddComponent<Rewired.InputManager>().userData.players.Add(new Rewired.Player(0, "Player0"));
        rewired.SetActive(true);
    }

    /* The social bindings of a multiplayer battle, as MainSimulation and MainSimulationMultiplayer
       make them. */
    static IContainer Battle(ContextNotifier notifier)
    {
        IContainer container = new ContextContainer(notifier);
        container.Bind<IServiceRequestFactory>().AsSingle<ServiceRequestFactory2>();
        container.Bind<IMapNavigator>().AsSingle<TypeRegistry>();
        container.Bind<FriendRequestService>().AsSingle<MapHighlighter>();
        container.Bind<IMapModel>().AsSingle<ServiceFactoryProvider>();
        container.BindSelf<ProfanityFilter>();
        container.Bind<ChatController>().AsSingle<ChatController>(new ChatController(ConfigKind.Battle));
        container.BindSelf<ChatScreen>();
        container.BindSelf<ChatNetworkService>();
        return container;
    }

    /* A view as the scene holds it: its object, and one child object for each of its labels,
       inputs and panels (five for a list of labels). */
    static T View<T>() where T : MonoBehaviour
    {
        GameObject root = new GameObject(typeof(T).Name);
        T view = root.AddComponent<T>();
        foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (field.FieldType.IsArray && typeof(Component).IsAssignableFrom(field.FieldType.GetElementType()))
            {
                Array children = Array.CreateInstance(field.FieldType.GetElementType(), 5);
                for (int i = 0; i < children.Length; i++)
                {
                    GameObject child = new GameObject(field.Name + i);
                    child.transform.parent = root.transform;
                    children.SetValue(child.AddComponent(field.FieldType.GetElementType()), i);
                }
                field.SetValue(view, children);
            }
            else if (typeof(Component).IsAssignableFrom(field.FieldType) && field.FieldType != typeof(Transform))
            {
                GameObject child = new GameObject(field.Name);
                child.transform.parent = root.transform;
                field.SetValue(view, child.AddComponent(field.FieldType));
            }
        }
        return view;
    }

    /* The mothership's social part with its HUD chat, friends and platoon views, started. */
    sealed class Scene
    {
        public readonly IContainer Container;
        public readonly HUDChatWidget Chat;
        public readonly FriendLayout Friends;
        public readonly PlatoonLayout Platoon;
        public readonly PlatoonInvitePopup Popup;

        public Scene()
        {
            Input();
            ContextNotifier notifier = new ContextNotifier();
            Container = Mothership(notifier);
            Chat = View<HUDChatWidget>();
            Container.Inject(Chat);
            Friends = View<FriendLayout>();
            Container.Inject(Friends);
            Platoon = View<PlatoonLayout>();
            Container.Inject(Platoon);
            Popup = View<PlatoonInvitePopup>();
            Container.Inject(Popup);
            Container.Build<ConsoleLogRelay>();
            SceneTracker tracker = Container.Inject(new SceneTracker());
            notifier.AddFrameworkInitializationListener(tracker);
            notifier.NotifyFrameworkInitialized();
            new TickerAdapter().Add(Container.Build<PlatoonInvitePresenter2>());
            Container.Build<PlatoonInvitePresenter2>().MarkReady();
            RunUntil(() => Controller.GetChannelCount() == 1 && Controller.IsSuppressionComplete()
                && PlatoonSession.knr != null && PlatoonSession.knt != null);
        }

        public ChatController Controller
        {
            get { return Container.Build<ChatController>(); }
        }

        public string Line(int index)
        {
            return Chat.serverText[index].text;
        }

        public void Type(string text)
        {
            Chat.editText.value = text;
            Chat.editText.Submit();
        }
    }

    /* Another player in a PlayerIO chat room. */
    sealed class ChatPeer
    {
        public readonly List<Message> Received = new List<Message>();
        public Connection Connection;

        public ChatPeer(string user, string roomId) : this(user, roomId, StringResolver.ResolveString(85267712))
        {
        }

        public ChatPeer(string user, string roomId, string roomType)
        {
            Dictionary<string, string> arguments = new Dictionary<string, string> { { StringResolver.ResolveString(85323719), user } };
            PlayerIOClient.PlayerIO.Authenticate(StringResolver.ResolveString(85267584), StringResolver.ResolveString(85268266), arguments, null,
                client => client.Multiplayer.CreateJoinRoom(roomId, roomType, true, null, null, connection =>
                {
                    Connection = connection;
                    connection.OnMessage += (sender, message) => Received.Add(message);
                }, error => { throw new Exception(error.Message); }),
                error => { throw new Exception(error.Message); });
            RunUntil(() => Connection != null);
        }
    }

    /* Another player on the social server: a Photon client of its own, serviced every frame. */
    sealed class SocialPeer : LoadBalancingClient
    {
        public readonly string User;
        public readonly List<EventData> Events = new List<EventData>();
        public readonly List<OperationResponse> Replies = new List<OperationResponse>();

        public SocialPeer(string user)
        {
            User = user;
            AutoJoinLobby = false;
            OnStateChangeAction = state =>
            {
                if (state == ClientState.ConnectedToMaster)
                {
                    OpJoinRoom("Social");
                }
            };
            Connect("social", PhotonLobbyConnection.ApplicationName, "1", user, new AuthenticationValues());
            new GameObject("peer " + user).AddComponent<Pump>().Client = this;
            RunUntil(() => State == ClientState.Joined);
        }

        public override void OnEvent(EventData photonEvent)
        {
            Events.Add(photonEvent);
        }

        public override void OnOperationResponse(OperationResponse operationResponse)
        {
            Replies.Add(operationResponse);
            base.OnOperationResponse(operationResponse);
        }

        public OperationResponse Send(SocialOperationCode code, params object[] parameters)
        {
            Dictionary<byte, object> request = new Dictionary<byte, object>();
            for (int i = 0; i < parameters.Length; i += 2)
            {
                request[(byte)(int)parameters[i]] = parameters[i + 1];
            }
            int count = Replies.Count;
            loadBalancingPeer.OpCustom((byte)code, request, true);
            RunUntil(() => Replies.Count > count);
            return Replies[count];
        }

        public bool Got(SocialEventCode code)
        {
            return Events.Exists(e => e.Code == (byte)code);
        }
    }

    sealed class Pump : MonoBehaviour
    {
        public LoadBalancingClient Client;

        void Update()
        {
            Client.Service();
        }
    }

    static string MothershipRoom()
    {
        string room = null;
        PlayerIOSession.GetInstance().GetClient().Multiplayer.ListRooms(StringResolver.ResolveString(85267712), null, 0, 0, rooms =>
        {
            room = rooms.Length > 0 ? rooms[0].Id : string.Empty;
        });
        RunUntil(() => room != null);
        return room;
    }

    // J26: chat.

    [Fact]
    public void ChatLinesGoThroughTheMothershipRoomBothWays()
    {
        Start();
        Scene scene = new Scene();
        Assert.Equal(SessionKind.Mothership, scene.Controller.GetCurrentChannel());
        ChatPeer other = new ChatPeer("other", MothershipRoom());

        other.Connection.Send(Message.Create("ChatLine", (int)SessionKind.Mothership, "other", "hello there"));
        RunUntil(() => scene.Line(0).Contains("hello there"));
        Assert.Contains("other", scene.Line(0));

        scene.Type("hi back");
        RunUntil(() => other.Received.Count == 1);
        Assert.Equal("hi back", other.Received[0].GetString(2));
        Assert.Equal(Player, other.Received[0].GetString(1));
        Assert.Contains("hi back", scene.Line(0));
        Assert.Contains("hello there", scene.Line(1));
        Assert.Equal(string.Empty, scene.Chat.editText.value);
    }

    [Fact]
    public void InBattleTheChatJoinsTheMatchTheTeamAndTheFriendsChannels()
    {
        Start();
        SettingsDefaults.lookup["buddy"] = "buddyplayer";
        Input();
        ContextNotifier notifier = new ContextNotifier();
        IContainer container = Battle(notifier);
        HUDChatWidget chat = View<HUDChatWidget>();
        container.Inject(chat);
        StartupRequestHandler startup = new StartupRequestHandler();
        container.Inject(startup);
        notifier.AddFrameworkInitializationListener(startup);
        SettingsInitializer settings = new SettingsInitializer();
        container.Inject(settings);
        notifier.AddFrameworkInitializationListener(settings);
        notifier.NotifyFrameworkInitialized();
        ChatController controller = container.Build<ChatController>();
        RunUntil(() => controller.GetChannelCount() == 3 && controller.IsSuppressionComplete());

        Assert.Equal(SessionKind.Simulation, controller.GetCurrentChannel());
        string team = GameTime.zqz + StringResolver.ResolveString(85325951) + GameTime.zrm();
        ChatPeer mate = new ChatPeer("mate", team, StringResolver.ResolveString(85267765));
        mate.Connection.Send(Message.Create("ChatLine", (int)SessionKind.SimulationTeam, "mate", "cover me"));
        RunUntil(() => chat.serverText[0].text.Contains("cover me"));

        controller.CycleChatChannel(false);
        Assert.Equal(SessionKind.SimulationTeam, controller.GetCurrentChannel());
        chat.editText.value = "on my way";
        chat.editText.Submit();
        RunUntil(() => mate.Received.Count == 1);
        Assert.Equal("on my way", mate.Received[0].GetString(2));
    }

    [Fact]
    public void TheChatScreenShowsAndHidesTheHudChat()
    {
        Start();
        Scene scene = new Scene();
        ChatScreen screen = scene.Container.Build<ChatScreen>();

        Assert.Equal(ScreenResult.Success, screen.OpenChat());
        Assert.True(screen.IsChatOpen());
        Assert.True(screen.CloseChat());
        Assert.False(screen.IsChatOpen());
    }

    [Fact]
    public void ASlashCommandWhispersToAFriendsPrivateChannel()
    {
        Start();
        Scene scene = new Scene();
        scene.Controller.AddFriend("buddy", "buddyplayer", false);
        RunUntil(() => scene.Controller.GetChannelCount() == 2 && scene.Controller.IsSuppressionComplete());
        ChatPeer buddy = new ChatPeer("buddy", "buddyplayer", StringResolver.ResolveString(85267916));

        scene.Type("/w buddy see you");
        RunUntil(() => buddy.Received.Count == 1);

        Assert.Equal("see you", buddy.Received[0].GetString(2));
        Assert.Equal((int)SessionKind.Friend, buddy.Received[0].GetInt(0));
        Assert.Contains("see you", scene.Line(0));
        Assert.Equal(SessionKind.Mothership, scene.Controller.GetCurrentChannel());

        scene.Type("/w nobody hello");
        scene.Type("/dance");
        RunFrames(5);
        Assert.Contains("/dance", scene.Line(0));
        Assert.Contains("nobody", scene.Line(1));
        Assert.Equal(1, buddy.Received.Count);
    }

    [Fact]
    public void TheChatChannelFollowsThePlatoon()
    {
        Start();
        Scene scene = new Scene();

        scene.Controller.NotifyMessageListeners(new ChatMessage("platoon-9", Player, "lobby"));
        RunUntil(() => scene.Controller.GetChannelCount() == 2);
        scene.Controller.CycleChatChannel(false);
        Assert.Equal(SessionKind.Platoon, scene.Controller.GetCurrentChannel());

        scene.Controller.NotifyMessageListeners(new ChatMessage());
        Assert.Equal(1, scene.Controller.GetChannelCount());
        Assert.Equal(SessionKind.Mothership, scene.Controller.GetCurrentChannel());
    }

    [Fact]
    public void ALineOverTheThrottleIsNotSentAndTheWarningIsShown()
    {
        Start();
        Scene scene = new Scene();
        ChatPeer other = new ChatPeer("other", MothershipRoom());

        scene.Type("one");
        scene.Type("two");
        scene.Type("three");
        scene.Type("four");
        RunFrames(5);

        Assert.Equal(3, other.Received.Count);
        Assert.Equal(scene.Chat.chatInputText, StripTags(scene.Line(0)));
        Assert.Equal(string.Empty, scene.Chat.editText.value);

        RunFrames(60 * 11);
        scene.Type("five");
        RunUntil(() => other.Received.Count == 4);
    }

    [Fact]
    public void AListedWordIsTakenOutOfAChatLine()
    {
        Start();
        string pack = new ClientSettings().Locale;
        Asset("Profanity/" + pack + StringResolver.ResolveString(85266717) + pack, "darn\n");
        Asset("Profanity/" + pack + StringResolver.ResolveString(85266702) + pack, "-\n");
        Asset("Profanity/" + pack + StringResolver.ResolveString(85266747) + pack, "4 a\n");
        Scene scene = new Scene();
        Assert.True(scene.Container.Build<ProfanityFilter>().IsInitialized());
        ChatPeer other = new ChatPeer("other", MothershipRoom());

        other.Connection.Send(Message.Create("ChatLine", (int)SessionKind.Mothership, "other", "oh d4rn it"));
        RunUntil(() => scene.Line(0).Contains("it"));

        Assert.DoesNotContain("d4rn", scene.Line(0));
        Assert.Contains("oh  it", scene.Line(0));
    }

    /* Gives the text asset at the path the text a Resources folder would hold (the engine
       stand-in has no asset files). */
    static void Asset(string path, string text)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        typeof(TextAsset).GetField("content", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(asset, text);
    }

    static string StripTags(string line)
    {
        return System.Text.RegularExpressions.Regex.Replace(line, @"\[[^\]]*\]", string.Empty);
    }

    // J27: friends.

    [Fact]
    public void FriendsAreInvitedAcceptedRemovedAndShownWithTheirStatus()
    {
        Start();
        Scene scene = new Scene();
        SocialPeer ann = new SocialPeer("ann");

        scene.Friends.nameInput.value = "ann";
        scene.Friends.OnAddClicked();
        RunUntil(() => scene.Friends.friendsLabel.text.Contains("ann [InviteSent]"));
        RunUntil(() => ann.Got(SocialEventCode.FriendInviteReceived));

        ann.Send(SocialOperationCode.AcceptFriend, 1, Player);
        RunUntil(() => scene.Friends.friendsLabel.text.Contains("ann [Accepted]"));

        SocialPeer bob = new SocialPeer("bob");
        bob.Send(SocialOperationCode.InviteFriend, 1, Player);
        RunUntil(() => scene.Friends.friendsLabel.text.Contains("bob [InvitePending] +"));
        scene.Friends.nameInput.value = "bob";
        scene.Friends.OnAcceptClicked();
        RunUntil(() => bob.Got(SocialEventCode.FriendInviteAccepted));
        RunUntil(() => scene.Friends.friendsLabel.text.Contains("bob [Accepted]"));

        scene.Friends.nameInput.value = "ann";
        scene.Friends.OnRemoveClicked();
        RunUntil(() => !scene.Friends.friendsLabel.text.Contains("ann"));
        RunUntil(() => ann.Got(SocialEventCode.FriendRemoved));

        bob.Disconnect();
        RunUntil(() => scene.Friends.friendsLabel.text.Contains("bob [Accepted]\n"));
    }

    [Fact]
    public void FriendInvitesAreDeclinedAndCancelled()
    {
        Start();
        Scene scene = new Scene();
        SocialPeer cat = new SocialPeer("cat");
        SocialPeer dan = new SocialPeer("dan");

        cat.Send(SocialOperationCode.InviteFriend, 1, Player);
        RunUntil(() => scene.Friends.friendsLabel.text.Contains("cat [InvitePending]"));
        scene.Friends.nameInput.value = "cat";
        scene.Friends.OnDeclineClicked();
        RunUntil(() => cat.Got(SocialEventCode.FriendInviteDeclined));
        RunUntil(() => !scene.Friends.friendsLabel.text.Contains("cat"));

        scene.Friends.nameInput.value = "dan";
        scene.Friends.OnAddClicked();
        RunUntil(() => scene.Friends.friendsLabel.text.Contains("dan [InviteSent]"));
        scene.Friends.OnCancelClicked();
        RunUntil(() => dan.Got(SocialEventCode.FriendInviteCancelled));
        RunUntil(() => !scene.Friends.friendsLabel.text.Contains("dan"));

        OperationResponse list = dan.Send(SocialOperationCode.RequestFriendList);
        Assert.Empty((string[])list.Parameters[1]);
    }

    [Fact]
    public void AFriendInviteToOneselfOrToANameTheSanitizerRefusesIsNotSent()
    {
        Start();
        Scene scene = new Scene();

        scene.Friends.nameInput.value = Player;
        scene.Friends.OnAddClicked();
        Assert.Equal(Reason(ServerErrorCode.USER_IS_SELF), scene.Friends.messageLabel.text);

        scene.Friends.nameInput.value = "ann" + StringResolver.ResolveString(85325951);
        scene.Friends.OnAddClicked();
        Assert.Equal(Reason(ServerErrorCode.INVALID_USERNAME), scene.Friends.messageLabel.text);
        RunFrames(10);
        Assert.Empty(PlatoonSession.knr);
    }

    [Fact]
    public void AnEmptyChatLineIsNotSentAndStaysInTheField()
    {
        Start();
        Scene scene = new Scene();
        ChatPeer other = new ChatPeer("other", MothershipRoom());

        scene.Type(string.Empty);
        RunFrames(5);

        Assert.Empty(other.Received);
        Assert.Equal(string.Empty, scene.Line(0));
    }

    static string Reason(ServerErrorCode code)
    {
        return LocalizedStringTable<SingletonHolder>.GetInstance().GetReason(code);
    }

    // J28: platoon.

    [Fact]
    public void APlatoonIsFormedJoinedQueuedAndLeft()
    {
        Start();
        Scene scene = new Scene();
        SocialPeer eve = new SocialPeer("eve");

        scene.Platoon.nameInput.value = "eve";
        scene.Platoon.OnInviteClicked();
        RunUntil(() => scene.Platoon.membersLabel.text.Contains("eve [Invited]"));
        Assert.Contains(Player + " [Ready] * <", scene.Platoon.membersLabel.text);
        RunUntil(() => eve.Got(SocialEventCode.PlatoonInviteReceived));

        eve.Send(SocialOperationCode.AcceptPlatoonInvite, 17, Player);
        RunUntil(() => scene.Platoon.membersLabel.text.Contains("eve [Ready]"));
        Assert.Equal(2, scene.Controller.GetChannelCount());

        eve.Send(SocialOperationCode.SetPlatoonMemberStatus, 3, (int)CubeEntry.MemberRole.InQueue);
        RunUntil(() => scene.Platoon.membersLabel.text.Contains("eve [InQueue]"));
        Assert.Equal(lg.OfflinePlatoon.ToString(), scene.Platoon.statusLabel.text);

        eve.Send(SocialOperationCode.LeavePlatoon);
        RunUntil(() => !scene.Platoon.membersLabel.text.Contains("eve"));

        scene.Platoon.OnLeaveClicked();
        RunUntil(() => scene.Platoon.membersLabel.text.Length == 0);
    }

    [Fact]
    public void AnInviteIsAcceptedOrDeclinedFromThePopup()
    {
        Start();
        Scene scene = new Scene();
        SocialPeer fay = new SocialPeer("fay");
        SocialPeer gus = new SocialPeer("gus");

        gus.Send(SocialOperationCode.InviteToPlatoon, 1, Player, 14, "lobby-g");
        RunUntil(() => scene.Popup.inviterLabel.text == "gus" && scene.Popup.gameObject.activeSelf);
        scene.Popup.OnDeclineClicked();
        RunUntil(() => gus.Got(SocialEventCode.PlatoonMemberLeft));
        Assert.Empty(PlatoonSession.knu);

        fay.Send(SocialOperationCode.InviteToPlatoon, 1, Player, 14, "lobby-f");
        RunUntil(() => scene.Popup.inviterLabel.text == "fay" && scene.Popup.gameObject.activeSelf);
        scene.Popup.OnAcceptClicked();
        RunUntil(() => scene.Platoon.membersLabel.text.Contains("fay [Ready] *") && scene.Platoon.membersLabel.text.Contains(Player + " [Ready] <"));
        RunUntil(() => fay.Got(SocialEventCode.PlatoonMemberStatusChanged));
        Assert.Equal("lobby-f", PlatoonSession.knt.tfh());

        fay.Send(SocialOperationCode.SetPlatoonIdealLobby, 14, "lobby-2");
        RunUntil(() => PlatoonSession.knt.tfh() == "lobby-2");

        fay.Send(SocialOperationCode.KickFromPlatoon, 1, Player);
        RunUntil(() => scene.Platoon.membersLabel.text.Length == 0);
    }

    [Fact]
    public void TheLeaderKicksAMemberAndTheOthersAreTold()
    {
        Start();
        Scene scene = new Scene();
        SocialPeer hal = new SocialPeer("hal");
        SocialPeer ida = new SocialPeer("ida");
        Invite(scene, "hal");
        hal.Send(SocialOperationCode.AcceptPlatoonInvite, 17, Player);
        Invite(scene, "ida");
        ida.Send(SocialOperationCode.AcceptPlatoonInvite, 17, Player);
        RunUntil(() => scene.Platoon.membersLabel.text.Contains("ida [Ready]") && scene.Platoon.membersLabel.text.Contains("hal [Ready]"));

        scene.Platoon.nameInput.value = "hal";
        scene.Platoon.OnKickClicked();
        RunUntil(() => !scene.Platoon.membersLabel.text.Contains("hal"));
        RunUntil(() => hal.Got(SocialEventCode.KickedFromPlatoon) && ida.Got(SocialEventCode.PlatoonMemberRemoved));
    }

    static void Invite(Scene scene, string name)
    {
        scene.Platoon.nameInput.value = name;
        scene.Platoon.OnInviteClicked();
        RunUntil(() => scene.Platoon.membersLabel.text.Contains(name + " [Invited]"));
    }

    [Fact]
    public void APlatoonInviteToOneselfToAFullPlatoonOrToARefusedNameIsNotSent()
    {
        Start();
        Scene scene = new Scene();

        scene.Platoon.nameInput.value = Player;
        scene.Platoon.OnInviteClicked();
        RunFrames(5);
        Assert.Equal(Reason(ServerErrorCode.USER_IS_SELF), scene.Platoon.messageLabel.text);

        scene.Platoon.nameInput.value = StringResolver.ResolveString(85325951);
        scene.Platoon.OnInviteClicked();
        Assert.Equal(Reason(ServerErrorCode.INVALID_USERNAME), scene.Platoon.messageLabel.text);

        Invite(scene, "jo");
        Invite(scene, "kim");
        scene.Platoon.nameInput.value = "lee";
        scene.Platoon.OnInviteClicked();
        RunFrames(5);
        Assert.Equal(Reason(ServerErrorCode.PLATOON_IS_FULL), scene.Platoon.messageLabel.text);
        Assert.DoesNotContain("lee", scene.Platoon.membersLabel.text);
    }
}
