/*
 * Drives the robot shop screen. Once injected, it gives PurchaseManager LoadRobot and
 * CloseModelView as callbacks, and ShowRobotShop and HideRobotShop switch views and props.
 * LoadRobot turns encoded machine bytes into displayed cubes, building them in a TaskRunner task
 * over a ModelLoadIterator. loadedMachineData and loadedCubes remember the last robot, so
 * reopening the same one only shows the existing cubes again.
 */
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System;
using Mothership;
using Svelto.DataStructures;
using Svelto.IoC;
using Svelto.Tasks;
using UnityEngine;

internal sealed partial class RobotShopPresenter : ComponentBase2, IRobotShopView
{
	[Inject]
	internal IEditorCubeFactory CubeFactory
	{
		private get
		{
			return this.cubeFactory;
		}
		set
		{
			this.cubeFactory = value;
		}
	}

	[Inject]
	internal GameLifecycleBinder Transition
	{
		private get
		{
			return this.transition;
		}
		set
		{
			this.transition = value;
		}
	}

	[Inject]
	internal GarageController ScreenNavigator
	{
		private get
		{
			return this.screenNavigator;
		}
		set
		{
			this.screenNavigator = value;
		}
	}

	[Inject]
	internal PurchaseManager RobotShopModel
	{
		private get
		{
			return this.robotShopModel;
		}
		set
		{
			this.robotShopModel = value;
		}
	}

	[Inject]
	internal RobotShopLoadingPresenter LoadingPresenter
	{
		private get
		{
			return this.loadingPresenter;
		}
		set
		{
			this.loadingPresenter = value;
		}
	}

	[Inject]
	internal ICommandFactory ObjectBuilder
	{
		private get
		{
			return this.objectBuilder;
		}
		set
		{
			this.objectBuilder = value;
		}
	}

	public void OnDependenciesInjected()
	{
		this.RobotShopModel.tbn(new Action<byte[], string, bool, bool>(this.LoadRobot));
		this.RobotShopModel.tbv(new Action(this.CloseModelView));
	}

	public bool IsShowing()
	{
		return this.mainView.IsActive;
	}

	public void SetMainView(RobotShopMainView robotShopMain)
	{
		this.mainView = robotShopMain;
	}

	public void SubscribeToCloseRequests(RobotShopModelView robotShopModel)
	{
		robotShopModel.OnCloseRequestedEvent += new Action(this.CloseModelView);
	}

	public void SetPropActivator(MothershipPropActivator robotShopPropStateController)
	{
		this.propActivator = robotShopPropStateController;
	}

	public ScreenResult ShowRobotShop()
	{
		this.Transition.ResetState();
		this.propActivator.SwitchToRobotShopProp();
		this.mainView.Show();
		this.RobotShopModel.tca();
		return ScreenResult.NOTHING;
	}

	/// <summary>
	/// Destroys the loaded cubes, so the next LoadRobot rebuilds even the same robot; always
	/// returns true.
	/// </summary>
	public bool HideRobotShop()
	{
		this.RobotShopModel.tcb();
		this.DestroyLoadedCubes();
		this.mainView.Hide();
		this.ScreenNavigator.UpdateRobotName();
		this.propActivator.OnLeaveRobotShopScreen(true);
		return true;
	}

	private void LoadRobot(byte[] encodedMachine, string botName, bool robotNameIsEditable, bool robotIsValid)
	{
		this.LoadingPresenter.NotifyLoading();
		this.mainView.SwitchToModelView();
		this.propActivator.SetRobotName(botName);
		this.propActivator.SwitchRobotShopProp(robotNameIsEditable, robotIsValid);
		// Compares array references: the same array instance reuses the existing cubes, while
		// equal bytes in a new array still reload.
		if (this.loadedMachineData != encodedMachine)
		{
			// Destroying first matters because DestroyLoadedCubes also nulls loadedMachineData,
			// which is set again right after.
			this.DestroyLoadedCubes();
			this.loadedMachineData = encodedMachine;
			MachineModel mm = new MachineModel(this.loadedMachineData);
			// Building runs as a task, so LoadRobot returns before the cubes exist.
			TaskRunner.Instance.Run(this.LoadModel(mm, botName), true);
		}
		else
		{
			this.LoadingPresenter.NotifyLoadingDone();
			this.SetCubesVisible(true);
		}
	}

	/// <summary>
	/// Hides the cubes without destroying them, so LoadRobot can show them again for the same data.
	/// </summary>
	private void CloseModelView()
	{
		this.SetCubesVisible(false);
		this.mainView.SwitchToShowroomView();
	}

	/// <summary>
	/// Returns a new ModelLoadIterator holding the model, name and owner; nothing runs until the
	/// task runner advances it.
	/// </summary>
	[DebuggerHidden]
	private IEnumerator LoadModel(MachineModel mm, string botName)
	{
		RobotShopPresenter.ModelLoadIterator iterator = new RobotShopPresenter.ModelLoadIterator();
		iterator.model = mm;
		iterator.modelName = botName;
		iterator.machineModelCopy = mm;
		iterator.modelNameCopy = botName;
		iterator.owner = this;
		return iterator;
	}

	/// <summary>
	/// Widens minBounds and maxBounds per axis to include cubeCoords: with both at (5,5,5), a cube
	/// at (3,7,5) gives min (3,5,5) and max (5,7,5).
	/// </summary>
	private void ExpandBounds(Byte3 cubeCoords)
	{
		if (cubeCoords.x < this.minBounds.x)
		{
			this.minBounds.x = cubeCoords.x;
		}
		if (cubeCoords.y < this.minBounds.y)
		{
			this.minBounds.y = cubeCoords.y;
		}
		if (cubeCoords.z < this.minBounds.z)
		{
			this.minBounds.z = cubeCoords.z;
		}
		if (cubeCoords.x > this.maxBounds.x)
		{
			this.maxBounds.x = cubeCoords.x;
		}
		if (cubeCoords.y > this.maxBounds.y)
		{
			this.maxBounds.y = cubeCoords.y;
		}
		if (cubeCoords.z > this.maxBounds.z)
		{
			this.maxBounds.z = cubeCoords.z;
		}
	}

	private void DestroyLoadedCubes()
	{
		for (int i = 0; i < this.loadedCubes.Count; i++)
		{
			UnityEngine.Object.Destroy(this.loadedCubes[i]);
		}
		this.loadedCubes.Clear();
		this.loadedMachineData = null;
	}

	private void SetCubesVisible(bool show)
	{
		for (int i = 0; i < this.loadedCubes.Count; i++)
		{
			this.loadedCubes[i].SetActive(show);
		}
	}

	public void OnShowStarted()
	{
	}

	public void OnShowStopped()
	{
	}

	private IEditorCubeFactory cubeFactory;

	private GameLifecycleBinder transition;

	private GarageController screenNavigator;

	private PurchaseManager robotShopModel;

	private RobotShopLoadingPresenter loadingPresenter;

	private ICommandFactory objectBuilder;

	private RobotShopMainView mainView;

	private MothershipPropActivator propActivator;

	private byte[] loadedMachineData;

	/// <summary>
	/// GameObjects of the shown robot; DestroyLoadedCubes destroys them, and SetCubesVisible
	/// toggles them.
	/// </summary>
	private FasterList<GameObject> loadedCubes = new FasterList<GameObject>();

	private Byte3 minBounds;

	private Byte3 maxBounds;

	private sealed partial class ModelLoadIterator : IEnumerator<object>, IEnumerator, IDisposable
	{
		object IEnumerator<object>.Current
		{
			[DebuggerHidden]
			get
			{
				return this.current;
			}
		}

		object IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return this.current;
			}
		}

		/// <summary>
		/// Reset throws, so each load needs a new iterator from LoadModel.
		/// </summary>
		[DebuggerHidden]
		public void Reset()
		{
			throw new NotSupportedException();
		}

		internal int state;

		internal MachineModel model;

		internal IEnumerator<CubeInfo> tileEnumerator;

		internal CubeInfo cubeInfo;

		internal GameObject spawnedObject;

		internal MidpointCameraCommand prefabInstance;

		internal string modelName;

		internal int index;

		internal object current;

		internal MachineModel machineModelCopy;

		internal string modelNameCopy;

		internal RobotShopPresenter owner;
	}
}
