/*
 * Forwards each added or removed cube to the ChunkMeshManager, DetachedCubeFinder and TimerEngine,
 * and on each FrameScheduler callback rebuilds chunks and refreshes the finder. Listeners are
 * attached in OnDependenciesInjected, so all five injected properties must be set before it runs.
 * OnFrameworkDestroyed detaches the created, destroyed and scheduler listeners.
 */
using Svelto.Context;
using Svelto.IoC;

sealed class GameLifecycleBinder : ComponentBase2, IWaitForFrameworkDestruction
{
    CubeCollection _events;
    DetachedCubeFinder _presenter;
    ChunkMeshManager _repository;
    TimerEngine _cache;
    FrameScheduler _scheduler;

    /// <summary>
    /// Each property can only be set from outside; the injector sets it, and only this class reads
    /// it through the private getter.
    /// </summary>
    [Inject]
    internal CubeCollection Events { 
        private get { return _events; } 
        set { _events = value; }
    }

    [Inject]
    internal DetachedCubeFinder Presenter { 
        private get { return _presenter; } 
        set { _presenter = value; }
    }

    [Inject]
    internal ChunkMeshManager Repository { 
        private get { return _repository; } 
        set { _repository = value; }
    }

    [Inject]
    internal TimerEngine Cache { 
        private get { return _cache; } 
        set { _cache = value; }
    }

    [Inject]
    internal FrameScheduler Scheduler { 
        private get { return _scheduler; } 
        set { _scheduler = value; }
    }

    public void OnDependenciesInjected()
    {
        Events.AddCubeCreatedListener(onCubeAdded);
        Events.AddCubeDestroyedListener(onCubeRemoved);
        // A clear of all cubes makes the DetachedCubeFinder initialise again.
        Events.AddCubesClearedListener(onCubesLoaded);

        Scheduler.AddListener(onScheduledUpdate);
    }

    void onCubesLoaded()
    {
        Presenter.Initialise();
    }

    public void OnFrameworkDestroyed()
    {
        Events.RemoveCubeCreatedListener(onCubeAdded);
        Events.RemoveCubeDestroyedListener(onCubeRemoved);

        Scheduler.RemoveListener(onScheduledUpdate);
    }

    void onScheduledUpdate()
    {
        Repository.RebuildChunks();
        Presenter.Refresh();
    }

    void onCubeRemoved(CubeData cube)
    {
        Repository.OnCubeRemoved(cube);
        Cache.OnCubeRemoved(cube);
        Presenter.OnCubeRemoved(cube);
    }

    void onCubeAdded(CubeData cube)
    {
        Repository.OnCubeAdded(cube);
        Presenter.OnCubeAdded(cube);
        Cache.OnCubeAdded(cube);
    }

    public void ResetState()
    {
        Events.ClearAllCubes();
        Repository.ClearChunks();
    }
}
