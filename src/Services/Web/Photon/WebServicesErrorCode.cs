/*
 * Short error codes; None is 0, and the rest run 8, 9 and 10 from DatabaseError.
 */
namespace Services.Web.Photon
{
    public enum WebServicesErrorCode : short
    {
        None,
        DatabaseError = 8,
        UnexpectedError,
        WrongNumberOfAuthParams
    }
}
