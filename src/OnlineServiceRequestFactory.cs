/*
 * The request factory of the online game (login loading, mothership, multiplayer battle): the
 * relations of ServiceRequestFactory, where a contract served by several classes goes to the one
 * that talks to the online services room (a PlayerIO BaseService).
 */
using Services.Web.PlayerIO;

internal sealed class OnlineServiceRequestFactory : ServiceRequestFactory
{
    public OnlineServiceRequestFactory() : base(typeof(BaseService))
    {
    }
}
