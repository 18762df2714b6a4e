/*
 * The social jobs: chat, friends and the platoon, each through the mothership
 * scene as the engine plays it after the login: the player types in the scene's HUD chat and clicks
 * the buttons of its friends and platoon panels and of the invite pop-up, the other players act
 * through a second PlayerIO client in a chat room or a second Photon client on the social server.
 * The battle chat goes through the multiplayer battle scene's HUD chat. Then the rules the jobs
 * rest on: a line over the throttle, a listed word, an empty line, an invite to oneself, to a full
 * platoon or to a name the sanitizer refuses.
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

    /* A fresh engine with the player logged in (as for the mothership), a fresh social server,
       platoon session, chat settings and throttle. */
    internal static void Start()
    {
        MothershipTests.Start();
        PlatoonSession.friendList = null;
        PlatoonSession.socialSettings = null;
        PlatoonSession.currentPlatoon = null;
        PlatoonSession.pendingInvites = null;
        SessionState2.chatSettings = null;
        SettingsDefaults.lookup.Clear();
        typeof(GameServiceProxy).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        server = new SocialServer();
        PhotonServerHost.Register(PhotonLobbyConnection.ApplicationName, server);
        foreach (FieldInfo field in typeof(RequestThrottle).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
        {
            field.SetValue(null, field.FieldType == typeof(List<float>) ? new List<float>() : Activator.CreateInstance(field.FieldType));
        }
        typeof(PlatoonInvitePresenter).GetField("cachedUsername", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    internal static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 900 && !done(); i++)
        {
            EngineHost.Frame();
        }
        Assert.True(done());
    }

    /* The mothership scene loaded as the login loads it, run until its boot sequence has ended,
       the chat in the mothership room and the platoon session loaded; its social views. */
    internal sealed class Scene
    {
        public readonly IContainer Container;
        public readonly MothershipContext Context;
        public readonly HUDChatWidget Chat;
        public readonly FriendLayout Friends;
        public readonly PlatoonLayout Platoon;
        public readonly PlatoonInvitePopup Popup;

        public Scene()
        {
            Container = MothershipTests.LoadMothership(out Context);
            Chat = MothershipTests.View<HUDChatWidget>(Context);
            Friends = MothershipTests.View<FriendLayout>(Context);
            Platoon = MothershipTests.View<PlatoonLayout>(Context);
            Popup = MothershipTests.View<PlatoonInvitePopup>(Context);
            RunUntil(() => Controller.GetChannelCount() == 1 && Controller.IsSuppressionComplete()
                && PlatoonSession.friendList != null && PlatoonSession.currentPlatoon != null);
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

        /* Types the name in the friends panel and clicks its button. */
        public void Friend(string button, string name)
        {
            Friends.nameInput.value = name;
            Click(Friends, button);
        }

        /* Types the name in the platoon panel and clicks its button. */
        public void InPlatoon(string button, string name)
        {
            Platoon.nameInput.value = name;
            Click(Platoon, button);
        }
    }

    static void Click(Component view, string button)
    {
        UICamera.Notify(view.transform.Find(button).gameObject, "OnClick", null);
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

    /* Another player, with an account, on the social server: a Photon client of its own, serviced
       every frame. */
    sealed class SocialPeer : LoadBalancingClient
    {
        public readonly string User;
        public readonly List<EventData> Events = new List<EventData>();
        public readonly List<OperationResponse> Replies = new List<OperationResponse>();

        public SocialPeer(string user)
        {
            User = user;
            PlayerIOServer.User(user);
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

    // Chat.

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
        BattleTests.StartWithRobot();
        SettingsDefaults.lookup["buddy"] = "buddyplayer";
        try
        {
            IContainer container = BattleTests.LoadBattle<MainSimulationMultiplayer>(GameModeType.Normal, GameModeType.Normal.ToString());
            HUDChatWidget chat = BattleTests.View<HUDChatWidget>();
            ChatController controller = container.Build<ChatController>();
            RunUntil(() => controller.GetChannelCount() == 3 && controller.IsSuppressionComplete());

            Assert.Equal(SessionKind.Simulation, controller.GetCurrentChannel());
            string team = GameTime.GameGuid + StringResolver.ResolveString(85325951) + GameTime.GetLocalTeam();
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
        finally
        {
            BattleTests.LeaveBattle();
        }
    }

    [Fact]
    public void TheChatScreenAndTheChatInputShowAndHideTheHudChat()
    {
        Start();
        Scene scene = new Scene();
        GuiScreenController screens = scene.Container.Build<GuiScreenController>();

        screens.ShowScreen(GuiScreens.Chat, GuiInputType.Toggle);
        Assert.Equal(GuiScreens.Chat, screens.GetCurrentScreen());
        Assert.True(scene.Chat.isShowing());
        Assert.Equal(1f, scene.Chat.panel.alpha);
        screens.OnKeyPressed(true);
        Assert.False(scene.Chat.isShowing());

        UICamera.Notify(scene.Chat.editText.gameObject, "OnSelect", true);
        Assert.True(scene.Chat.isShowing());
    }

    [Fact]
    public void AFriendsPrivateChannelOpensFromTheFriendsPanelAndASlashCommandWhispersToIt()
    {
        Start();
        Scene scene = new Scene();
        scene.Friend("ChatButton", "buddy");
        RunUntil(() => scene.Controller.GetChannelCount() == 2 && scene.Controller.IsSuppressionComplete());
        Assert.Equal(SessionKind.Friend, scene.Controller.GetCurrentChannel());
        ChatPeer buddy = new ChatPeer("buddy", SettingsDefaults.lookup["buddy"], StringResolver.ResolveString(85267916));

        scene.Type("/w buddy see you");
        RunUntil(() => buddy.Received.Count == 1);

        Assert.Equal("see you", buddy.Received[0].GetString(2));
        Assert.Equal((int)SessionKind.Friend, buddy.Received[0].GetInt(0));
        Assert.Contains("see you", scene.Line(0));

        scene.Type("/w nobody hello");
        scene.Type("/dance");
        EngineHost.RunFrames(5);
        Assert.Contains("/dance", scene.Line(0));
        Assert.Contains("nobody", scene.Line(1));
        Assert.Equal(1, buddy.Received.Count);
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
        EngineHost.RunFrames(5);

        Assert.Equal(3, other.Received.Count);
        Assert.Equal(scene.Chat.chatInputText, StripTags(scene.Line(0)));
        Assert.Equal(string.Empty, scene.Chat.editText.value);

        EngineHost.RunFrames(60 * 11);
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

    [Fact]
    public void AnEmptyChatLineIsNotSentAndStaysInTheField()
    {
        Start();
        Scene scene = new Scene();
        ChatPeer other = new ChatPeer("other", MothershipRoom());

        scene.Type(string.Empty);
        EngineHost.RunFrames(5);

        Assert.Empty(other.Received);
        Assert.Equal(string.Empty, scene.Line(0));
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

    // Friends.

    [Fact]
    public void FriendsAreInvitedAcceptedRemovedAndShownWithTheirStatus()
    {
        Start();
        Scene scene = new Scene();
        SocialPeer ann = new SocialPeer("ann");
        MothershipTests.Click(scene.Context, GuiScreens.Social);
        Assert.Equal(GuiScreens.Social, scene.Container.Build<GuiScreenController>().GetCurrentScreen());

        scene.Friend("AddButton", "ann");
        RunUntil(() => scene.Friends.friendsLabel.text.Contains("ann [InviteSent]"));
        RunUntil(() => ann.Got(SocialEventCode.FriendInviteReceived));

        ann.Send(SocialOperationCode.AcceptFriend, 1, Player);
        RunUntil(() => scene.Friends.friendsLabel.text.Contains("ann [Accepted]"));

        SocialPeer bob = new SocialPeer("bob");
        bob.Send(SocialOperationCode.InviteFriend, 1, Player);
        RunUntil(() => scene.Friends.friendsLabel.text.Contains("bob [InvitePending] +"));
        scene.Friend("AcceptButton", "bob");
        RunUntil(() => bob.Got(SocialEventCode.FriendInviteAccepted));
        RunUntil(() => scene.Friends.friendsLabel.text.Contains("bob [Accepted]"));

        scene.Friend("RemoveButton", "ann");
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
        scene.Friend("DeclineButton", "cat");
        RunUntil(() => cat.Got(SocialEventCode.FriendInviteDeclined));
        RunUntil(() => !scene.Friends.friendsLabel.text.Contains("cat"));

        scene.Friend("AddButton", "dan");
        RunUntil(() => scene.Friends.friendsLabel.text.Contains("dan [InviteSent]"));
        scene.Friend("CancelButton", "dan");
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

        scene.Friend("AddButton", Player);
        Assert.Equal(Reason(ServerErrorCode.USER_IS_SELF), scene.Friends.messageLabel.text);

        scene.Friend("AddButton", "ann" + StringResolver.ResolveString(85325951));
        Assert.Equal(Reason(ServerErrorCode.INVALID_USERNAME), scene.Friends.messageLabel.text);
        EngineHost.RunFrames(10);
        Assert.Empty(PlatoonSession.friendList);
    }

    internal static string Reason(ServerErrorCode code)
    {
        return LocalizedStringTable<SingletonHolder>.GetInstance().GetReason(code);
    }

    // Platoon.

    [Fact]
    public void APlatoonIsFormedJoinedQueuedAndLeftWithItsChatChannel()
    {
        Start();
        Scene scene = new Scene();
        SocialPeer eve = new SocialPeer("eve");

        scene.InPlatoon("InviteButton", "eve");
        RunUntil(() => scene.Platoon.membersLabel.text.Contains("eve [Invited]"));
        Assert.Contains(Player + " [Ready] * <", scene.Platoon.membersLabel.text);
        RunUntil(() => eve.Got(SocialEventCode.PlatoonInviteReceived));

        eve.Send(SocialOperationCode.AcceptPlatoonInvite, 17, Player);
        RunUntil(() => scene.Platoon.membersLabel.text.Contains("eve [Ready]"));
        RunUntil(() => scene.Controller.GetChannelCount() == 2);
        scene.Controller.CycleChatChannel(false);
        Assert.Equal(SessionKind.Platoon, scene.Controller.GetCurrentChannel());

        eve.Send(SocialOperationCode.SetPlatoonMemberStatus, 3, (int)CubeEntry.MemberRole.InQueue);
        RunUntil(() => scene.Platoon.membersLabel.text.Contains("eve [InQueue]"));
        Assert.Equal(PlatoonStatus.OfflinePlatoon.ToString(), scene.Platoon.statusLabel.text);

        eve.Send(SocialOperationCode.LeavePlatoon);
        RunUntil(() => !scene.Platoon.membersLabel.text.Contains("eve"));

        Click(scene.Platoon, "LeaveButton");
        RunUntil(() => scene.Platoon.membersLabel.text.Length == 0);
        RunUntil(() => scene.Controller.GetChannelCount() == 1);
        Assert.Equal(SessionKind.Mothership, scene.Controller.GetCurrentChannel());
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
        Click(scene.Popup, "DeclineButton");
        RunUntil(() => gus.Got(SocialEventCode.PlatoonMemberLeft));
        Assert.False(scene.Popup.gameObject.activeSelf);
        Assert.Empty(PlatoonSession.pendingInvites);

        fay.Send(SocialOperationCode.InviteToPlatoon, 1, Player, 14, "lobby-f");
        RunUntil(() => scene.Popup.inviterLabel.text == "fay" && scene.Popup.gameObject.activeSelf);
        Click(scene.Popup, "AcceptButton");
        RunUntil(() => scene.Platoon.membersLabel.text.Contains("fay [Ready] *") && scene.Platoon.membersLabel.text.Contains(Player + " [Ready] <"));
        RunUntil(() => fay.Got(SocialEventCode.PlatoonMemberStatusChanged));
        Assert.Equal("lobby-f", PlatoonSession.currentPlatoon.GetIdealLobby());

        fay.Send(SocialOperationCode.SetPlatoonIdealLobby, 14, "lobby-2");
        RunUntil(() => PlatoonSession.currentPlatoon.GetIdealLobby() == "lobby-2");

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

        scene.InPlatoon("KickButton", "hal");
        RunUntil(() => !scene.Platoon.membersLabel.text.Contains("hal"));
        RunUntil(() => hal.Got(SocialEventCode.KickedFromPlatoon) && ida.Got(SocialEventCode.PlatoonMemberRemoved));
    }

    static void Invite(Scene scene, string name)
    {
        scene.InPlatoon("InviteButton", name);
        RunUntil(() => scene.Platoon.membersLabel.text.Contains(name + " [Invited]"));
    }

    [Fact]
    public void APlatoonInviteToOneselfToAFullPlatoonOrToARefusedNameIsNotSent()
    {
        Start();
        Scene scene = new Scene();

        scene.InPlatoon("InviteButton", Player);
        EngineHost.RunFrames(5);
        Assert.Equal(Reason(ServerErrorCode.USER_IS_SELF), scene.Platoon.messageLabel.text);

        scene.InPlatoon("InviteButton", StringResolver.ResolveString(85325951));
        Assert.Equal(Reason(ServerErrorCode.INVALID_USERNAME), scene.Platoon.messageLabel.text);

        Invite(scene, "jo");
        Invite(scene, "kim");
        scene.InPlatoon("InviteButton", "lee");
        EngineHost.RunFrames(5);
        Assert.Equal(Reason(ServerErrorCode.PLATOON_IS_FULL), scene.Platoon.messageLabel.text);
        Assert.DoesNotContain("lee", scene.Platoon.membersLabel.text);
    }
}
