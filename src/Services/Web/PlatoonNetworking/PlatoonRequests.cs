/*
 * The social server's platoon requests that have no class of their own elsewhere: the platoon
 * and the pending invites (kept in PlatoonSession.currentPlatoon and pendingInvites, asked for again only when forced),
 * the leader's removal of a member and the platoon's ideal lobby. The answers get copies of the
 * session's platoon.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using SocialServiceLayer;
using Svelto.ServiceLayer;

namespace Services.Web.PlatoonNetworking
{
    internal sealed class GetPlatoonDataRequest : NetworkRequestBase, ChatDataRequest
    {
        private bool forceRefresh;

        public GetPlatoonDataRequest() : base(PlatoonOperationCode.GET_PLATOON_DATA_FAILED, 0)
        {
        }

        public void ForceRefresh()
        {
            forceRefresh = true;
        }

        public override void Execute()
        {
            if (PlatoonSession.currentPlatoon != null && !forceRefresh)
            {
                (failureAnswer as IServiceAnswer<ChatMessage>).succeed((ChatMessage)PlatoonSession.currentPlatoon.Clone());
            }
            else
            {
                base.Execute();
            }
        }

        protected override byte GetOperationCode()
        {
            return (byte)SocialOperationCode.GetPlatoonData;
        }

        protected override OperationRequest CreateRequest()
        {
            return new OperationRequest { OperationCode = GetOperationCode() };
        }

        /// <summary>
        /// The reply names the platoon (P), its leader (ID), members (AL) with their roles (ROLE) and
        /// its ideal lobby (LEADER); no platoon id means the player is in no platoon.
        /// </summary>
        protected override void HandleResponse(OperationResponse response)
        {
            object platoonId;
            if (response.Parameters.TryGetValue((byte)Param.P, out platoonId) && platoonId != null)
            {
                ChatMessage platoon = new ChatMessage((string)platoonId, (string)response.Parameters[(byte)Param.ID], (string)response.Parameters[(byte)Param.LEADER]);
                string[] members = (string[])response.Parameters[(byte)Param.AL];
                CubeEntry.MemberRole[] roles = (CubeEntry.MemberRole[])response.Parameters[(byte)Param.ROLE];
                for (int i = 0; i < members.Length; i++)
                {
                    platoon.AddMember(new CubeEntry(members[i], roles[i]));
                }
                PlatoonSession.currentPlatoon = platoon;
            }
            else
            {
                PlatoonSession.currentPlatoon = new ChatMessage();
            }
            (failureAnswer as IServiceAnswer<ChatMessage>).succeed((ChatMessage)PlatoonSession.currentPlatoon.Clone());
        }

        public IServiceRequest SetAnswer(IServiceAnswer<ChatMessage> answer)
        {
            failureAnswer = answer;
            return this;
        }
    }

    internal sealed class GetPlatoonInvitesRequest : NetworkRequestBase, IPlatoonInvites
    {
        private bool forceRefresh;

        public GetPlatoonInvitesRequest() : base(PlatoonOperationCode.GET_PLATOON_INVITES_FAILED, 0)
        {
        }

        public void ForceRefresh()
        {
            forceRefresh = true;
        }

        public override void Execute()
        {
            if (PlatoonSession.pendingInvites != null && !forceRefresh)
            {
                (failureAnswer as IServiceAnswer<string[]>).succeed(PlatoonSession.pendingInvites.ToArray());
            }
            else
            {
                base.Execute();
            }
        }

        protected override byte GetOperationCode()
        {
            return (byte)SocialOperationCode.GetPlatoonInvites;
        }

        protected override OperationRequest CreateRequest()
        {
            return new OperationRequest { OperationCode = GetOperationCode() };
        }

        /// <summary>The reply lists the players whose invites are pending under ID.</summary>
        protected override void HandleResponse(OperationResponse response)
        {
            PlatoonSession.pendingInvites = new List<string>((string[])response.Parameters[(byte)Param.ID]);
            (failureAnswer as IServiceAnswer<string[]>).succeed(PlatoonSession.pendingInvites.ToArray());
        }

        public IServiceRequest SetAnswer(IServiceAnswer<string[]> answer)
        {
            failureAnswer = answer;
            return this;
        }
    }

    internal sealed class KickFromPlatoonRequest : NetworkRequestBase, IKickFromPlatoonRequest
    {
        private string member;

        public KickFromPlatoonRequest() : base(PlatoonOperationCode.KICK_FROM_PLATOON_FAILED, 0)
        {
        }

        public void Inject(string member)
        {
            this.member = member;
        }

        protected override byte GetOperationCode()
        {
            return (byte)SocialOperationCode.KickFromPlatoon;
        }

        protected override OperationRequest CreateRequest()
        {
            OperationRequest request = new OperationRequest();
            request.OperationCode = GetOperationCode();
            request.Parameters = new Dictionary<byte, object>();
            request.Parameters[1] = member;
            return request;
        }

        protected override void HandleResponse(OperationResponse response)
        {
            PlatoonSession.currentPlatoon.RemoveMember(member);
            (failureAnswer as IServiceAnswer<ChatMessage>).succeed((ChatMessage)PlatoonSession.currentPlatoon.Clone());
        }

        public IServiceRequest SetAnswer(IServiceAnswer<ChatMessage> answer)
        {
            failureAnswer = answer;
            return this;
        }
    }

    internal sealed class SetPlatoonIdealLobbyRequest : NetworkRequestBase, ISetPlatoonIdealLobbyRequest
    {
        private string lobby;

        public SetPlatoonIdealLobbyRequest() : base(PlatoonOperationCode.SET_PLATOON_IDEAL_LOBBY_FAILED, 0)
        {
        }

        public void Inject(string lobby)
        {
            this.lobby = lobby;
        }

        protected override byte GetOperationCode()
        {
            return (byte)SocialOperationCode.SetPlatoonIdealLobby;
        }

        protected override OperationRequest CreateRequest()
        {
            OperationRequest request = new OperationRequest();
            request.OperationCode = GetOperationCode();
            request.Parameters = new Dictionary<byte, object>();
            request.Parameters[14] = lobby;
            return request;
        }

        protected override void HandleResponse(OperationResponse response)
        {
            PlatoonSession.currentPlatoon.SetIdealLobby(lobby);
            (failureAnswer as IServiceAnswer<ChatMessage>).succeed((ChatMessage)PlatoonSession.currentPlatoon.Clone());
        }

        public IServiceRequest SetAnswer(IServiceAnswer<ChatMessage> answer)
        {
            failureAnswer = answer;
            return this;
        }
    }
}
