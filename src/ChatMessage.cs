/*
 * The player's platoon as the social server reports it: its id, its leader, the lobby it wants to
 * play in and its members with their roles. A ChatMessage made without arguments means "not in a
 * platoon". The session keeps one (PlatoonSession.currentPlatoon) and hands out clones of it.
 */
using System;
using System.Collections.Generic;

internal sealed class ChatMessage : ICloneable
{
    private readonly string platoonId;
    private readonly string leader;
    private string idealLobby;
    private List<CubeEntry> members = new List<CubeEntry>();

    public ChatMessage()
    {
    }

    public ChatMessage(string platoonId, string leader, string idealLobby)
    {
        this.platoonId = platoonId;
        this.leader = leader;
        this.idealLobby = idealLobby;
    }

    /// <summary>True when the player is in a platoon.</summary>
    public bool HasPlatoon()
    {
        return platoonId != null;
    }

    public bool IsActive()
    {
        return HasPlatoon();
    }

    public bool IsInPlatoon()
    {
        return HasPlatoon();
    }

    public bool IsClosed()
    {
        return !HasPlatoon();
    }

    public string GetId()
    {
        return platoonId;
    }

    public string GetPlatoonId()
    {
        return GetId();
    }

    /// <summary>The leader's name.</summary>
    public string GetLeader()
    {
        return leader;
    }

    /// <summary>The lobby the platoon wants to play in.</summary>
    public string GetIdealLobby()
    {
        return idealLobby;
    }

    public void SetIdealLobby(string lobby)
    {
        idealLobby = lobby;
    }

    public CubeEntry[] GetMembers()
    {
        return members.ToArray();
    }

    /// <summary>How many members have joined (invited players not counted).</summary>
    public int CountJoinedMembers()
    {
        return members.FindAll(member => member.Role != CubeEntry.MemberRole.Invited).Count;
    }

    public void SetMemberRole(string name, CubeEntry.MemberRole role)
    {
        CubeEntry member = members.Find(entry => entry.Name == name);
        if (member != null)
        {
            member.Role = role;
        }
    }

    public void SetMemberStatus(string name, CubeEntry.MemberRole role)
    {
        SetMemberRole(name, role);
    }

    public bool HasMember(string name)
    {
        return members.Exists(entry => entry.Name == name);
    }

    /// <summary>Adds the member, or replaces the one with the same name.</summary>
    public void AddMember(CubeEntry member)
    {
        members.RemoveAll(entry => entry.Name == member.Name);
        members.Add(member);
    }

    public void RemoveMember(string name)
    {
        members.RemoveAll(entry => entry.Name == name);
    }

    public object Clone()
    {
        ChatMessage copy = new ChatMessage(platoonId, leader, idealLobby);
        copy.members = members.ConvertAll(entry => new CubeEntry(entry.Name, entry.Role));
        return copy;
    }
}
