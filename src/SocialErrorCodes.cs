/*
 * Return codes of the social server's failed replies. ServerErrorCode holds them all; friend
 * requests read them as FriendErrorCode and platoon requests as PlatoonErrorCode, with the same numbers, and the
 * reason texts (SingletonHolder) are indexed by them.
 */
internal enum ServerErrorCode
{
    NONE,
    UNEXPECTED_ERROR,
    INVALID_USERNAME,
    USER_IS_SELF,
    MAX_FRIENDS,
    ALREADY_FRIENDS,
    INVITE_ALREADY_SENT,
    PLATOON_IS_FULL,
    ALREADY_INVITED,
    WAITING_FOR_INVITE_RESPONSE
}

internal enum FriendErrorCode
{
    UNEXPECTED_ERROR = ServerErrorCode.UNEXPECTED_ERROR,
    INVALID_USERNAME = ServerErrorCode.INVALID_USERNAME,
    USER_IS_SELF = ServerErrorCode.USER_IS_SELF,
    MAX_FRIENDS = ServerErrorCode.MAX_FRIENDS,
    ALREADY_FRIENDS = ServerErrorCode.ALREADY_FRIENDS,
    INVITE_ALREADY_SENT = ServerErrorCode.INVITE_ALREADY_SENT
}

internal enum PlatoonErrorCode
{
    UNEXPECTED_ERROR = ServerErrorCode.UNEXPECTED_ERROR,
    INVALID_USERNAME = ServerErrorCode.INVALID_USERNAME,
    USER_IS_SELF = ServerErrorCode.USER_IS_SELF,
    PLATOON_IS_FULL = ServerErrorCode.PLATOON_IS_FULL,
    ALREADY_INVITED = ServerErrorCode.ALREADY_INVITED,
    WAITING_FOR_INVITE_RESPONSE = ServerErrorCode.WAITING_FOR_INVITE_RESPONSE
}
