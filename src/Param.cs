/*
 * Parameter keys of the social server's platoon replies: the platoon id, the player the reply is
 * about, the members, their roles and the platoon's ideal lobby.
 */
internal enum Param : byte
{
    P = 16,
    ID = 17,
    AL = 18,
    ROLE = 19,
    LEADER = 20
}
