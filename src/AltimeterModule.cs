internal class AltimeterModule : rm
{
	protected override int GetOrder()
	{
		return 2;
	}

    internal void Setup(UnityEngine.Rigidbody rootOfGameObject, Svelto.Ticker.ITicker ticker, float syncIntervalSecond, Svelto.Factories.IGameObjectFactory gameObjectFactory, ButtonService2 config)
	{
		CubeAltimeter[] cubeAltimeters = rootOfGameObject.GetComponentsInChildren<CubeAltimeter>();
		if (cubeAltimeters.Length == 0)
			return;

		base.__na0575947d57f22235e403bd9(rootOfGameObject, syncIntervalSecond, ticker);
		ConstructAltimeterHud(gameObjectFactory, config);
	}
	
	void ConstructAltimeterHud(Svelto.Factories.IGameObjectFactory targetFactory, ButtonService2 config)
	{
		
		UnityEngine.GameObject newAltimeterHudObject = targetFactory.Build(StringResolver.ResolveString(85325296));
		AltimeterHud newAltimeterHud = newAltimeterHudObject.GetComponent<AltimeterHud>();
		newAltimeterHud.acwt( this, config);
	}
}
