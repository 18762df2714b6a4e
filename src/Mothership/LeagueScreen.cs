/*
 * Registers itself with the injected ConfigStore once dependencies are in, then starts hidden.
 * Show and Hide toggle the GameObject and keep a flag that IsActive returns.
 */
using UnityEngine;

namespace Mothership
{
public sealed class LeagueScreen : MonoBehaviour, ComponentBase2
{
	/// <summary>
	/// This flag follows only Show and Hide, not outside SetActive calls.
	/// </summary>
	bool isActive;
	private ConfigStore _leagueStateService;

	[Svelto.IoC.Inject]
	internal ConfigStore LeagueStateService
	{
		private get { return _leagueStateService; }
		set { _leagueStateService = value; }
	}
	
	
	public void OnDependenciesInjected ()
	{
		LeagueStateService.RegisterLeagueScreen(this);
		Hide();
	}

	public void SetLeague ( uint league)
	{
	}

	public void SetHasPlayed ( bool hasPlayed)
	{
	}

	public void SetStars ( uint stars)
	{
	}

	public void Show()
	{
		isActive = true;
		gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		isActive = false;
		gameObject.SetActive(false);
	}
	
	public bool IsActive()
	{
		return isActive;
	}
}
}
