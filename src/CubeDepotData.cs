/*
 * Loads the cube depot catalogue and the sell price scale through two separate service requests,
 * and answers lookups over that catalogue. Either answer may arrive first, and each checks whether
 * the other has already landed, so completion runs when the second arrives. Work queued through
 * RunWhenCatalogLoaded runs then, or at once if loading has already finished.
 */
using Svelto.IoC;
using Svelto.ServiceLayer;
using System;
using System.Collections.Generic;

internal sealed class CubeDepotData : ComponentBase2, ICubeDepotData
{
    [Inject]
    public IServiceRequestFactory RequestFactory { private get; set; }
    float? cataloguePriceScale = null;
    /// <summary>
    /// Only valid after the research answer has set the scale; until then the nullable has no
    /// value.
    /// </summary>
    public float sellScale { get { return cataloguePriceScale.Value; } }

    Dictionary<CubeTypeID, Balance> m_catalogue = null;
    bool m_wasComplete = false;
    bool m_catalogueReceived = false;

    Action m_onComplete = () => { };

    /// <summary>
    /// Before completion the action is added to the pending multicast delegate; after completion it
    /// runs immediately instead.
    /// </summary>
    public Action RunWhenCatalogLoaded
    {
        set
        {
            if (m_wasComplete)
                value();
            else
                m_onComplete += value;
        }
    }

    public void OnDependenciesInjected()
    {
        m_catalogue = new Dictionary<CubeTypeID, Balance>();
        RequestFactory.Create<ProfileRequest>().
            SetAnswer(new ServiceAnswer<ProfileData>((ProfileData msg) =>
            {
                m_catalogue = msg.catalogue;
                m_catalogueReceived = true;
                if (cataloguePriceScale.HasValue)//pricing has already loaded
                    OnCatalogueLoaded();
            }, OnServiceFailed)).Execute();
        RequestFactory.Create<ResearchRequest>().
            SetAnswer(new ServiceAnswer<ResearchData>((ResearchData msg) =>
            {
                cataloguePriceScale = msg.scaleSell;
                if (m_catalogueReceived)
                    OnCatalogueLoaded();
            }, OnServiceFailed)).Execute();
    }

    void OnCatalogueLoaded()
    {
        m_wasComplete = true;
        m_onComplete();
        // Reset to an empty delegate so queued actions are neither kept nor run a second time.
        m_onComplete = () => { };
    }

    void OnServiceFailed(ServiceBehaviour sb)
    {
        ErrorWindow.ShowStandardErrorWindow(sb);
    }

    public Balance GetDepotData(CubeTypeID type)
    {
        return m_catalogue[type];
    }

    public bool IsCubeInDepot(CubeTypeID type)
    {
        return m_catalogue.ContainsKey(type) && m_catalogue[type].hidden == false;
    }
}
