/// <summary>
/// Gives a machine an altitude tracker with a HUD, but only when the rigidbody's object or its
/// children hold a CubeAltimeter. Setup initializes the tracker base first, then builds the HUD
/// from the factory and binds it to this module.
/// </summary>
internal class AltimeterModule : AltitudeTracker
{
	protected override int GetTickInterval()
	{
		return 2;
	}

    internal void Setup(UnityEngine.Rigidbody rootOfGameObject, Svelto.Ticker.ITicker ticker, float syncIntervalSecond, Svelto.Factories.IGameObjectFactory gameObjectFactory, ButtonService2 config)
	{
		CubeAltimeter[] cubeAltimeters = rootOfGameObject.GetComponentsInChildren<CubeAltimeter>();
		if (cubeAltimeters.Length == 0)
			return;

		base.Initialize(rootOfGameObject, syncIntervalSecond, ticker);
		ConstructAltimeterHud(gameObjectFactory, config);
	}
	
	void ConstructAltimeterHud(Svelto.Factories.IGameObjectFactory targetFactory, ButtonService2 config)
	{
		
		UnityEngine.GameObject newAltimeterHudObject = targetFactory.Build(StringResolver.ResolveString(85325296));
		AltimeterHud newAltimeterHud = newAltimeterHudObject.GetComponent<AltimeterHud>();
		newAltimeterHud.Bind(this, config);
	}
}
