/*
 * Rebuilds a saved machine in the editor. PlaceMachine can first trim the model against the
 * player's cube inventory. It then builds a CubeFactoryContext from the cube catalog and
 * owned-cube table, primes it with SetGrid, and starts a PlacementRoutine on the task runner that
 * carries onPlaced. If trimming removed cubes, an error window appears, and confirming it calls
 * ResetAndSave on the injected SaveController. ShowLoadingScreen and HideLoadingScreen bracket a
 * keyboard lockout, and UpdateBounds grows minBounds and maxBounds.
 */
using System;
using System.Collections;
using UnityEngine;
using Svelto.IoC;
using Svelto.Factories;
using Svelto.Tasks;
internal sealed partial class FrameScheduler
{
	/// <summary>
	/// Shortcut mode that was in effect before the loading screen blocked keyboard input;
	/// HideLoadingScreen puts it back.
	/// </summary>
	ShortCutMode savedShortCutMode;
	/// <summary>
	/// Bounds start inverted so the first position passed to UpdateBounds sets both: after (3,10,5)
	/// then (7,2,5), min holds (3,2,5) and max holds (7,10,5).
	/// </summary>
	Byte3 minBounds = new Byte3(255, 255, 255);
	Byte3 maxBounds = new Byte3(0, 0, 0);

	public FrameScheduler()
	{
		// Starts as NoOp so the multicast delegate is never null, even after every added listener
		// has been removed again.
		listeners = NoOp;
	}

	Action listeners;

	public void AddListener(Action listener)
	{
		listeners += listener;
	}

	public void RemoveListener(Action listener)
	{
		listeners -= listener;
	}

	[Inject]
	internal ChunkStorage ModelCatalog { set { modelCatalog = value;} private get { return modelCatalog; } }
	ChunkStorage modelCatalog;

	[Inject]
	internal ICubeCatalog CubeCatalog { set { cubeCatalog = value;} private get { return cubeCatalog; } }
	ICubeCatalog cubeCatalog;

	[Inject]
	internal IEditorCubeFactory CubeFactory { set { cubeFactory = value;} private get { return cubeFactory; } }
	IEditorCubeFactory cubeFactory;

	[Inject]
	internal ICubeInventory CubeInventory { set { cubeInventory = value;} private get { return cubeInventory; } }
	ICubeInventory cubeInventory;

	[Inject]
	internal CubePowerTable OwnedCubes { set { ownedCubes = value;} private get { return ownedCubes; } }
	CubePowerTable ownedCubes;

	[Inject]
	internal IGameObjectFactory ScreenFactory { set { screenFactory = value;} private get { return screenFactory; } }
	IGameObjectFactory screenFactory;

	[Inject]
	internal GuiScreenController ShortCuts { set { shortCuts = value;} private get { return shortCuts; } }
	GuiScreenController shortCuts;

	[Inject]
	internal ICommandFactory ProjectState { set { projectState = value;} private get { return projectState; } }
	ICommandFactory projectState;

	[Inject]
	internal SaveController DialogService { set { dialogService = value;} private get { return dialogService; } }
	SaveController dialogService;

	public void PlaceMachine(MachineModel model, System.Action onPlaced, bool checkOwnership)
	{
		// Trimming runs before the context is built, so SetGrid and the placement routine see only the
		// cubes left afterwards.
		if (checkOwnership)
			ReconcileInventory(model);
		
		CubeFactoryContext context = new CubeFactoryContext(CubeCatalog, OwnedCubes);
		context.SetGrid(model.GetCubes(), ModelCatalog);
		TaskRunner.Instance.CreateTask().Start(PlaceCubes(model.GetCubes(), ModelCatalog, context, onPlaced, checkOwnership), true);
	}

	/// <summary>
	/// Walks the cubes from last to first. For each type with a not-owned count above zero, it
	/// collects cubes until as many as the not-owned count are collected; types with a not-owned count of zero are
	/// untouched. Example: with 2 not owned and three cubes of that type, the two nearest the end are
	/// collected. Removal waits until after the walk so the indexed loop never sees the list
	/// shrink, and Unlock is called once per removed cube.
	/// </summary>
	void ReconcileInventory(MachineModel model)
	{
		System.Collections.Generic.List<CubeInfo> removed = new System.Collections.Generic.List<CubeInfo>();
		System.Collections.Generic.Dictionary<uint, uint> counts = new System.Collections.Generic.Dictionary<uint, uint>();
       
		for (var i = model.GetCubes().GetCount() - 1; i >= 0; i--) {
			var cube		= model.GetCubes()[i];
			var typeId	= cube.TypeId;
			var notOwned 		= CubeInventory.GetNotOwnedCount((CubeTypeID)typeId);

			if (notOwned > 0) {
				if (!counts.ContainsKey(typeId))
					counts[typeId] = 0;

				if (notOwned > counts[typeId]) {
					counts[typeId] += 1;
					removed.Add(cube);
				}
			}
		}

		foreach (var removedCube in removed) {
			model.GetCubes().Remove(removedCube);
			CubeInventory.Unlock((CubeTypeID)removedCube.TypeId);
		}

		// The window appears only when something was removed.
		if (removed.Count > 0) {
			ErrorWindow.ShowErrorWindow(new GenericErrorData(
				LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(ServerOperationCode.PLACED_NOT_OWNED_CUBES),
				LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.PLACED_NOT_OWNED_CUBES),
				LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85325092)), OnErrorConfirmed
			), true);
		}
	}

	/// <summary>
	/// Packs the arguments into a PlacementRoutine and returns it as the enumerator the task runner
	/// steps; each Copy field receives the same value as its counterpart.
	/// </summary>
	IEnumerator PlaceCubes(TrackedItemCollection model, ChunkStorage catalog, CubeFactoryContext placement, System.Action onComplete, bool removeUnowned)
	{
		PlacementRoutine routine = new PlacementRoutine();
		routine.model = model;
		routine.removeUnowned = removeUnowned;
		routine.placement = placement;
		routine.catalog = catalog;
		routine.onComplete = onComplete;
		routine.modelCopy = model;
		routine.removeUnownedCopy = removeUnowned;
		routine.placementCopy = placement;
		routine.catalogCopy = catalog;
		routine.onCompleteCopy = onComplete;
		routine.owner = this;
		return routine;
	}

	void UpdateBounds(Byte3 position)
	{
		if (position.x < minBounds.x)
			minBounds.x = position.x;

		if (position.y < minBounds.y)
			minBounds.y = position.y;

		if (position.z < minBounds.z)
			minBounds.z = position.z;

		if (position.x > maxBounds.x)
			maxBounds.x = position.x;

		if (position.y > maxBounds.y)
			maxBounds.y = position.y;

		if (position.z > maxBounds.z)
			maxBounds.z = position.z;
	}

	void ShowLoadingScreen()
	{
		// The null check stops a second call from building another screen or overwriting
		// savedShortCutMode with the already-blocked mode.
		if (loadingScreen == null)
		{
			savedShortCutMode = ShortCuts.GetShortCutMode();
			ShortCuts.SetShortCutMode(ShortCutMode.NoKeyboardInputAllowed);
			loadingScreen = ScreenFactory.Build(StringResolver.ResolveString(85320435));
			loadingScreen.name = StringResolver.ResolveString(85275840);
			loadingScreen.SetActive(true);
			loadingScreen.GetComponent<GenericLoadingScreen>().text = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85275878));
		}
	}

	void HideLoadingScreen()
	{
		// With no screen shown this does nothing, so the mode is restored only after a matching
		// ShowLoadingScreen.
		if (loadingScreen != null)
		{
			UnityEngine.Object.Destroy(loadingScreen);
			ShortCuts.SetShortCutMode(savedShortCutMode);
		}
	}

	GameObject loadingScreen;

	static void NoOp() { }

	void OnErrorConfirmed()
	{
		DialogService.ResetAndSave(delegate() { });
	}

	private sealed partial class PlacementRoutine : System.Collections.Generic.IEnumerator<object>, IEnumerator, IDisposable
	{
		/// <summary>
		/// Iteration state of the placement enumerator; current is what both Current properties
		/// report to the task runner.
		/// </summary>
		internal int state;
		internal TrackedItemCollection model;
		internal System.Collections.Generic.IEnumerator<CubeInfo> cubeEnumerator;
		internal CubeInfo currentCube;
		internal bool removeUnowned;
		internal GameObject cubeObject;
		internal int index;
		internal CubeFactoryContext placement;
		internal CubeData pendingAction;
		internal ChunkStorage catalog;
		internal System.Action onComplete;
		internal MidpointCameraCommand pendingTask;
		internal int step;
		internal object current;
		internal TrackedItemCollection modelCopy;
		internal bool removeUnownedCopy;
		internal CubeFactoryContext placementCopy;
		internal ChunkStorage catalogCopy;
		internal System.Action onCompleteCopy;
		internal FrameScheduler owner;

		object System.Collections.Generic.IEnumerator<object>.Current
		{
			get { return current; }
		}

		object IEnumerator.Current
		{
			get { return current; }
		}

		/// <summary>
		/// Rewinding is unsupported; a fresh routine has to come from PlaceCubes.
		/// </summary>
		public void Reset()
		{
			throw new NotSupportedException();
		}
	}
}
