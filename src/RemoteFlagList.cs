using Svelto.IoC;
using Svelto.ServiceLayer;
using System.Collections.Generic;

/// <summary>
/// keeps a list of flags requested from the server
/// </summary>
internal sealed class RemoteFlagList : ComponentBase2
{
    private IServiceRequestFactory serviceRequestFactory;
    private List<string> flags = new List<string>();
        
    public RemoteFlagList()
    {
    }
        
    [Inject]
    internal IServiceRequestFactory ServiceRequestFactory
    {
        get
        {
            return serviceRequestFactory;
        }

        private set
        {
            serviceRequestFactory = value;
        }
    }

    public void OnDependenciesInjected()
    {
        RequestFlags();
    }

    /// <summary>
    /// check if a flag is set
    /// </summary>
    /// <param name="aCacheName">flag name</param>
    /// <returns></returns>
    public bool HasFlag(string aCacheName)
    {
        string favoriteCacheName = BuildFlagName(aCacheName);

        foreach(string savedFavorite in flags)
        {
            if(savedFavorite == favoriteCacheName)
            {
                return true;
            }
        }
        return false;
    }
        
    /// <summary>
    /// adds or removes a flag locally
    /// </summary>
    /// <param name="aCacheName">flag name</param>
    /// <param name="aState">add or remove the flag</param>
    public void SetFlag(string aCacheName, bool aState)
    {
        string favoriteCacheName = BuildFlagName(aCacheName);

        if(aState)
        {
            if (!flags.Contains(favoriteCacheName))
            {
                flags.Add(favoriteCacheName);
            }
        }
        else
        {
            if(flags.Contains(favoriteCacheName))
            {
                flags.Remove(favoriteCacheName);
            }
        }
    }

    private string BuildFlagName(string aCacheName)
    {
        string favoriteCacheName = StringResolver.ResolveString(85319259) + aCacheName;
        return favoriteCacheName;
    }

    /// <summary>
    /// requests the flag list from the server.
    /// </summary>
    private void RequestFlags()
    {
        flags.Clear();
        IFavoritesGetCommand getCommand = ServiceRequestFactory.Create<IFavoritesGetCommand>();
        getCommand.SetAnswer(new ServiceAnswer<List<string>>(SetFavoritesFromServer, SetServerRequestError));
        getCommand.Execute();
    }

    private void SetFavoritesFromServer(List<string> aFavoritesList)
    {
        flags = aFavoritesList;
    }

    private void SetServerRequestError(ServiceBehaviour aErrorType)
    {
        ErrorWindow.ShowStandardErrorWindow(aErrorType);
    }
}
