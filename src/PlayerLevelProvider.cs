/// <summary>
/// Loads level-up data through a LevelUpRequest once dependencies are injected, and hands it to
/// callbacks. OnLevelDataLoaded calls back at once if data is held, and otherwise queues the
/// callback on onLoaded, which fires when the answer arrives. A failed request shows the standard
/// error window.
/// </summary>
internal class PlayerLevelProvider : ComponentBase2, IPlayerLevelData
{
	System.Collections.Generic.List<LevelUpData> levelData;

    [Svelto.IoC.Inject]
    public Svelto.ServiceLayer.IServiceRequestFactory RequestFactory { private get; set; }

    public void OnDependenciesInjected()
	{
		levelData = null;

        Svelto.ServiceLayer.IServiceRequest request = RequestFactory.Create<LevelUpRequest>().SetAnswer(
			new Svelto.ServiceLayer.ServiceAnswer<System.Collections.Generic.List<LevelUpData>>(OnLevelDataReceived,
				(alv) => 
                { 
                    ErrorWindow.ShowStandardErrorWindow(alv);
				}));
        request.Execute();
	}

	void OnLevelDataReceived(System.Collections.Generic.List<LevelUpData> a)
	{
        levelData = a;

        onLoaded(levelData);
    }

    /// <summary>
    /// Starts as a no-op so OnLevelDataReceived can invoke it without a null check.
    /// </summary>
    System.Action<System.Collections.Generic.List<LevelUpData>> onLoaded = (System.Collections.Generic.List<LevelUpData> levels) => { return; };

    public void OnLevelDataLoaded(System.Action<System.Collections.Generic.List<LevelUpData>> callback)
	{
		if (levelData != null)
		{
			callback(levelData);
		}
		else
		{
            onLoaded += callback;
        }
    }
}
