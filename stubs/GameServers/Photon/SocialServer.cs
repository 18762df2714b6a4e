/* Stand-in for the game's social Photon server (friends, platoons, social settings), in memory
 * and starting empty. Users are the ids their connections authenticated with. It keeps each
 * user's friends with their FriendStatus, settings, pending platoon invites and platoons (members
 * in joining order with their role, the first being the leader, and the lobby the platoon wants),
 * answers what a user asks about them, and raises to the users concerned the events the other
 * side causes. A friend invite to a name with no account (no data kept by the PlayerIO server)
 * answers SocialProtocol.InvalidUsername; another failed operation answers
 * SocialProtocol.UnexpectedError. Wire values: SocialOperationCode and SocialProtocol. */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using SocialServiceLayer;
using P = GameServers.SocialProtocol;

namespace GameServers
{
    public sealed class SocialServer : PhotonApplication
    {
        private readonly Dictionary<string, Dictionary<string, byte>> _friends = new Dictionary<string, Dictionary<string, byte>>();
        private readonly Dictionary<string, Dictionary<string, object>> _settings = new Dictionary<string, Dictionary<string, object>>();
        private readonly Dictionary<string, List<string>> _platoonInvites = new Dictionary<string, List<string>>();
        private readonly Dictionary<string, Platoon> _platoonOf = new Dictionary<string, Platoon>();

        public SocialServer()
        {
            Handle((byte)SocialOperationCode.InviteFriend, InviteFriend);
            Handle((byte)SocialOperationCode.AcceptFriend, AcceptFriend);
            Handle((byte)SocialOperationCode.DeclineFriend, (peer, request, reply) => ForgetFriend(peer, request, P.FriendInviteDeclined));
            Handle((byte)SocialOperationCode.RemoveFriend, (peer, request, reply) => ForgetFriend(peer, request, P.FriendRemoved));
            Handle((byte)SocialOperationCode.CancelInvite, (peer, request, reply) => ForgetFriend(peer, request, P.FriendInviteCancelled));
            Handle((byte)SocialOperationCode.RequestFriendList, RequestFriendList);
            Handle((byte)SocialOperationCode.StartFriendChat, (peer, request, reply) => Raise((string)request[P.User], P.FriendChatStarted, new Dictionary<byte, object> { { P.User, peer.UserId } }));
            Handle((byte)SocialOperationCode.InviteToPlatoon, InviteToPlatoon);
            Handle((byte)SocialOperationCode.AcceptPlatoonInvite, AcceptPlatoonInvite);
            Handle((byte)SocialOperationCode.DeclinePlatoonInvite, (peer, request, reply) => DeclinePlatoonInvite(peer.UserId, (string)request[P.Inviter]));
            Handle((byte)SocialOperationCode.DeclineAllPlatoonInvites, DeclineAllPlatoonInvites);
            Handle((byte)SocialOperationCode.LeavePlatoon, LeavePlatoon);
            Handle((byte)SocialOperationCode.KickFromPlatoon, KickFromPlatoon);
            Handle((byte)SocialOperationCode.SetPlatoonIdealLobby, SetPlatoonIdealLobby);
            Handle((byte)SocialOperationCode.SetPlatoonMemberStatus, SetPlatoonMemberStatus);
            Handle((byte)SocialOperationCode.GetPlatoonData, GetPlatoonData);
            Handle((byte)SocialOperationCode.GetPlatoonInvites, (peer, request, reply) => reply.Parameters[P.Inviter] = InvitesOf(peer.UserId).ToArray());
            Handle((byte)SocialOperationCode.GetSettings, GetSettings);
            Handle((byte)SocialOperationCode.SetSetting, SetSetting);
        }

        protected override short FailureCode
        {
            get { return P.UnexpectedError; }
        }

        protected override void OnUserOnline(string userId)
        {
            TellFriends(userId);
        }

        protected override void OnUserOffline(string userId)
        {
            TellFriends(userId);
        }

        private void InviteFriend(PhotonConnection peer, Dictionary<byte, object> request, OperationResponse reply)
        {
            string other = (string)request[P.User];
            if (!PlayerIOServer.HasUser(other))
            {
                reply.ReturnCode = P.InvalidUsername;
                return;
            }
            FriendsOf(peer.UserId)[other] = P.InviteSent;
            FriendsOf(other)[peer.UserId] = P.InvitePending;
            Raise(other, P.FriendInviteReceived, new Dictionary<byte, object> { { P.User, peer.UserId }, { P.Online, true } });
        }

        private void AcceptFriend(PhotonConnection peer, Dictionary<byte, object> request, OperationResponse reply)
        {
            string other = (string)request[P.User];
            FriendsOf(peer.UserId)[other] = P.Accepted;
            FriendsOf(other)[peer.UserId] = P.Accepted;
            Raise(other, P.FriendInviteAccepted, new Dictionary<byte, object> { { P.User, peer.UserId } });
        }

        /// <summary>Ends the link both ways and tells the other user with the event given.</summary>
        private void ForgetFriend(PhotonConnection peer, Dictionary<byte, object> request, byte eventCode)
        {
            string other = (string)request[P.User];
            FriendsOf(peer.UserId).Remove(other);
            FriendsOf(other).Remove(peer.UserId);
            Raise(other, eventCode, new Dictionary<byte, object> { { P.User, peer.UserId } });
        }

        private void RequestFriendList(PhotonConnection peer, Dictionary<byte, object> request, OperationResponse reply)
        {
            Dictionary<string, byte> friends = FriendsOf(peer.UserId);
            List<string> names = new List<string>(friends.Keys);
            reply.Parameters[P.User] = names.ToArray();
            reply.Parameters[P.Online] = names.ConvertAll(IsOnline).ToArray();
            reply.Parameters[P.Status] = names.ConvertAll(name => friends[name]).ToArray();
        }

        private void InviteToPlatoon(PhotonConnection peer, Dictionary<byte, object> request, OperationResponse reply)
        {
            string invitee = (string)request[P.User];
            Platoon platoon;
            if (!_platoonOf.TryGetValue(peer.UserId, out platoon))
            {
                platoon = new Platoon(Guid.NewGuid().ToString(), peer.UserId);
                platoon.IdealLobby = (string)request[P.IdealLobby];
                _platoonOf[peer.UserId] = platoon;
            }
            if (platoon.IndexOf(invitee) < 0)
            {
                platoon.Members.Add(invitee);
                platoon.Roles.Add(P.RoleInvited);
                RaiseToPlatoon(platoon, peer.UserId, P.PlatoonMemberAdded, new Dictionary<byte, object> { { P.User, invitee } });
            }
            List<string> inviters = InvitesOf(invitee);
            if (!inviters.Contains(peer.UserId))
            {
                inviters.Add(peer.UserId);
            }
            Raise(invitee, P.PlatoonInviteReceived, new Dictionary<byte, object> { { P.Inviter, peer.UserId } });
            reply.Parameters[P.Platoon] = platoon.Id;
        }

        private void AcceptPlatoonInvite(PhotonConnection peer, Dictionary<byte, object> request, OperationResponse reply)
        {
            string me = peer.UserId;
            string inviter = (string)request[P.Inviter];
            InvitesOf(me).Remove(inviter);
            Platoon platoon;
            if (!_platoonOf.TryGetValue(inviter, out platoon))
            {
                throw new InvalidOperationException("no platoon to join");
            }
            Platoon current;
            if (_platoonOf.TryGetValue(me, out current) && current != platoon)
            {
                Leave(me, current);
            }
            int index = platoon.IndexOf(me);
            if (index < 0)
            {
                platoon.Members.Add(me);
                platoon.Roles.Add(P.RoleReady);
            }
            else
            {
                platoon.Roles[index] = P.RoleReady;
            }
            _platoonOf[me] = platoon;
            RaiseToPlatoon(platoon, me, P.PlatoonMemberStatusChanged, new Dictionary<byte, object> { { P.User, me }, { P.Status, P.RoleReady } });
            reply.Parameters[P.Inviter] = inviter;
            reply.Parameters[P.Platoon] = platoon.Id;
            reply.Parameters[P.Members] = platoon.Members.ToArray();
            reply.Parameters[P.MemberRoles] = platoon.Roles.ToArray();
            reply.Parameters[P.PlatoonLobby] = platoon.IdealLobby;
        }

        private void GetPlatoonData(PhotonConnection peer, Dictionary<byte, object> request, OperationResponse reply)
        {
            Platoon platoon;
            if (_platoonOf.TryGetValue(peer.UserId, out platoon))
            {
                reply.Parameters[P.Platoon] = platoon.Id;
                reply.Parameters[P.Inviter] = platoon.Members[0];
                reply.Parameters[P.Members] = platoon.Members.ToArray();
                reply.Parameters[P.MemberRoles] = platoon.Roles.ToArray();
                reply.Parameters[P.PlatoonLobby] = platoon.IdealLobby;
            }
        }

        private void DeclinePlatoonInvite(string me, string inviter)
        {
            InvitesOf(me).Remove(inviter);
            Platoon platoon;
            if (_platoonOf.TryGetValue(inviter, out platoon))
            {
                int index = platoon.IndexOf(me);
                if (index >= 0 && platoon.Roles[index] == P.RoleInvited)
                {
                    platoon.RemoveAt(index);
                    RaiseToPlatoon(platoon, null, P.PlatoonMemberLeft, new Dictionary<byte, object> { { P.User, me } });
                }
            }
        }

        private void DeclineAllPlatoonInvites(PhotonConnection peer, Dictionary<byte, object> request, OperationResponse reply)
        {
            foreach (string inviter in InvitesOf(peer.UserId).ToArray())
            {
                DeclinePlatoonInvite(peer.UserId, inviter);
            }
        }

        private void LeavePlatoon(PhotonConnection peer, Dictionary<byte, object> request, OperationResponse reply)
        {
            Platoon platoon;
            _platoonOf.TryGetValue(peer.UserId, out platoon);
            reply.Parameters[P.Platoon] = platoon == null ? null : platoon.Id;
            if (platoon != null)
            {
                Leave(peer.UserId, platoon);
            }
        }

        private void KickFromPlatoon(PhotonConnection peer, Dictionary<byte, object> request, OperationResponse reply)
        {
            string member = (string)request[P.User];
            Platoon platoon;
            if (!_platoonOf.TryGetValue(peer.UserId, out platoon) || platoon.IndexOf(member) < 0)
            {
                throw new InvalidOperationException("not in the platoon");
            }
            bool invited = platoon.Roles[platoon.IndexOf(member)] == P.RoleInvited;
            platoon.RemoveAt(platoon.IndexOf(member));
            RaiseToPlatoon(platoon, peer.UserId, P.PlatoonMemberRemoved, new Dictionary<byte, object> { { P.User, member } });
            if (invited)
            {
                CancelPlatoonInvite(member, peer.UserId);
                return;
            }
            _platoonOf.Remove(member);
            Raise(member, P.KickedFromPlatoon, new Dictionary<byte, object> { { P.Platoon, platoon.Id } });
        }

        private void SetPlatoonIdealLobby(PhotonConnection peer, Dictionary<byte, object> request, OperationResponse reply)
        {
            Platoon platoon;
            if (_platoonOf.TryGetValue(peer.UserId, out platoon))
            {
                platoon.IdealLobby = (string)request[P.IdealLobby];
                RaiseToPlatoon(platoon, peer.UserId, P.PlatoonIdealLobbyChanged, new Dictionary<byte, object> { { P.IdealLobby, platoon.IdealLobby } });
            }
        }

        private void SetPlatoonMemberStatus(PhotonConnection peer, Dictionary<byte, object> request, OperationResponse reply)
        {
            int status = Convert.ToInt32(request[P.Status]);
            Platoon platoon;
            if (_platoonOf.TryGetValue(peer.UserId, out platoon))
            {
                platoon.Roles[platoon.IndexOf(peer.UserId)] = status;
                RaiseToPlatoon(platoon, peer.UserId, P.PlatoonMemberStatusChanged, new Dictionary<byte, object> { { P.User, peer.UserId }, { P.Status, status } });
            }
        }

        private void GetSettings(PhotonConnection peer, Dictionary<byte, object> request, OperationResponse reply)
        {
            reply.Parameters[P.Settings] = new Dictionary<string, object>(SettingsOf(peer.UserId));
        }

        private void SetSetting(PhotonConnection peer, Dictionary<byte, object> request, OperationResponse reply)
        {
            Dictionary<string, object> settings = SettingsOf(peer.UserId);
            foreach (KeyValuePair<string, object> setting in (Dictionary<string, object>)request[P.Settings])
            {
                settings[setting.Key] = setting.Value;
            }
        }

        /// <summary>
        /// Takes the member out and tells the others; when the leader leaves, the platoon ends for
        /// everyone in it and its pending invites are taken back.
        /// </summary>
        private void Leave(string member, Platoon platoon)
        {
            bool leader = platoon.Members[0] == member;
            platoon.RemoveAt(platoon.IndexOf(member));
            _platoonOf.Remove(member);
            if (!leader)
            {
                RaiseToPlatoon(platoon, null, P.PlatoonMemberLeft, new Dictionary<byte, object> { { P.User, member } });
                return;
            }
            for (int i = 0; i < platoon.Members.Count; i++)
            {
                if (platoon.Roles[i] != P.RoleInvited)
                {
                    _platoonOf.Remove(platoon.Members[i]);
                    Raise(platoon.Members[i], P.PlatoonDisbanded, new Dictionary<byte, object> { { P.Platoon, platoon.Id } });
                }
                else
                {
                    CancelPlatoonInvite(platoon.Members[i], member);
                }
            }
        }

        /// <summary>Takes back the inviter's pending platoon invite to the user.</summary>
        private void CancelPlatoonInvite(string user, string inviter)
        {
            InvitesOf(user).Remove(inviter);
            Raise(user, P.PlatoonInviteCancelled, new Dictionary<byte, object> { { P.Inviter, inviter } });
        }

        /// <summary>Raises the event to the platoon's members who are not just invited, but one.</summary>
        private void RaiseToPlatoon(Platoon platoon, string except, byte eventCode, Dictionary<byte, object> parameters)
        {
            for (int i = 0; i < platoon.Members.Count; i++)
            {
                if (platoon.Roles[i] != P.RoleInvited && platoon.Members[i] != except)
                {
                    Raise(platoon.Members[i], eventCode, parameters);
                }
            }
        }

        private void RaiseFriendStatus(string to, string about)
        {
            Raise(to, P.FriendStatusUpdate, new Dictionary<byte, object> { { P.User, about }, { P.Online, IsOnline(about) }, { P.Status, FriendsOf(to)[about] } });
        }

        /// <summary>Tells each of the user's friends who is online whether the user is.</summary>
        private void TellFriends(string userId)
        {
            foreach (string friend in new List<string>(FriendsOf(userId).Keys))
            {
                RaiseFriendStatus(friend, userId);
            }
        }

        private Dictionary<string, byte> FriendsOf(string userId)
        {
            Dictionary<string, byte> friends;
            if (!_friends.TryGetValue(userId, out friends))
            {
                friends = new Dictionary<string, byte>();
                _friends[userId] = friends;
            }
            return friends;
        }

        private Dictionary<string, object> SettingsOf(string userId)
        {
            Dictionary<string, object> settings;
            if (!_settings.TryGetValue(userId, out settings))
            {
                settings = new Dictionary<string, object>();
                _settings[userId] = settings;
            }
            return settings;
        }

        private List<string> InvitesOf(string userId)
        {
            List<string> inviters;
            if (!_platoonInvites.TryGetValue(userId, out inviters))
            {
                inviters = new List<string>();
                _platoonInvites[userId] = inviters;
            }
            return inviters;
        }

        private sealed class Platoon
        {
            public readonly string Id;
            public string IdealLobby;
            public readonly List<string> Members = new List<string>();
            public readonly List<int> Roles = new List<int>();

            public Platoon(string id, string leader)
            {
                Id = id;
                Members.Add(leader);
                Roles.Add(P.RoleReady);
            }

            public int IndexOf(string member)
            {
                return Members.IndexOf(member);
            }

            public void RemoveAt(int index)
            {
                Members.RemoveAt(index);
                Roles.RemoveAt(index);
            }
        }
    }
}
