/*
 * Request factory of the Photon web-services server, as a context hands it to the developer
 * message presenter: it builds the developer message request.
 */
using Svelto.ServiceLayer;

internal interface IHudPresenter
{
}

internal sealed class HudPresenter : ServiceRequestFactory, IHudPresenter
{
    public HudPresenter()
    {
        AddRelation<IPhotonRequest, DevMessageRequest>();
    }
}
