/*
 * Shows robot ranking on two joined sliders: a regular range from 0 up to a ceiling, and a mega
 * range above it. HasInsideCubes chooses which one is live on each redraw. Tier data replaces the
 * default bounds, ranking updates redraw and flash the visible label when the value changes, and
 * enabling the object redraws one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Mothership
{
public sealed class HUDRobotRankingUpdater : MonoBehaviour {
	public UISlider currentRRSlider;
	public UISlider megaRRSlider;
	public UILabel robotRankingLabel;
	public UILabel megaRankingLabel;
	public UILabel robotRankingHeadingLabel;
	public UILabel megaRankingHeadingLabel;

	private IAdvancementController _service;
	private ITierData _tierData;
	private AffectedCubeTracker _tierStateService;

	[Svelto.IoC.Inject]
	internal IAdvancementController Service
	{
		private get { return _service; }
		set { _service = value; }
	}

	[Svelto.IoC.Inject]
	internal ITierData TierData
	{
		private get { return _tierData; }
		set { _tierData = value; }
	}

	[Svelto.IoC.Inject]
	internal AffectedCubeTracker TierStateService
	{
		private get { return _tierStateService; }
		set { _tierStateService = value; }
	}
	
	/// <summary>
	/// These are 1-based tier numbers, converted to indexes into the tier list.
	/// </summary>
	public int maxRegularTier = 10;
	public int maxMegaTier = 12;
	public string robotRankingChangedAnim = "RR_ChangedFlash";
	public string megaRankingChangedAnim = "RR_ChangedFlashMega";
	public float rootScale = 2f;

	float currentRobotRanking;
	/// <summary>
	/// Defaults used until tier data loads; the mega minimum equals the regular maximum, so the
	/// mega slider starts where the regular one ends.
	/// </summary>
	float maxRegularRobotRanking = 300000f;
	float minMegaRobotRanking = 300000f;
	float maxMegaRobotRanking = 2235000f;
	Animation rRChangedFlashAnim;
	
	void Start()
	{
		// Uses the legacy Component.animation shortcut on this object.
		rRChangedFlashAnim = animation;
		Service.RegisterOnRobotRankingUpdated(HandleOnRobotRankingUpdated);
		TierData.RegisterOnTierDataLoaded(HandleOnTierDataLoaded);
	}	

	void OnEnable()
	{
		StartCoroutine (DelayTweenUpdate ());	
	}

	IEnumerator DelayTweenUpdate ()
	{
		// Waits one frame after enable, then redraws and forces both sliders to refresh their
		// display.
		yield return null;
		UpdateRRDisplay();
		currentRRSlider.ForceUpdate();
		megaRRSlider.ForceUpdate();
	}


	void OnDestroy()
	{
		if(Service != null)
			Service.UnregisterOnRobotRankingUpdated(HandleOnRobotRankingUpdated);
	}
	
	void HandleOnTierDataLoaded (List<float> boardGridSizesList,List<uint> cpuMinList,List<uint> cpuMaxList, List<string> tierNameList)
	{
		// The clamp keeps the index in the list: with 8 entries, maxMegaTier 12 reads index 7.
		int maxRegTier = Mathf.Clamp ((maxRegularTier - 1), 0, boardGridSizesList.Count - 1);
		int maxMegTier = Mathf.Clamp ((maxMegaTier - 1), 0, boardGridSizesList.Count - 1);
		
		// The first list's values serve as ranking bounds, and both regular bounds share one
		// entry.
		maxRegularRobotRanking = minMegaRobotRanking = boardGridSizesList [maxRegTier];
		maxMegaRobotRanking    					  = boardGridSizesList [maxMegTier];
	}

	void HandleOnRobotRankingUpdated (float ranking, uint division)
    {
		// The old value is captured before it is overwritten, so the flash fires only on a real
		// change.
		float oldRanking = currentRobotRanking;
		currentRobotRanking = ranking;
		UpdateRRDisplay();
		MaybeReactToRankingChange( currentRobotRanking, oldRanking );
	}

	void MaybeReactToRankingChange( float newRanking, float oldRanking )
	{
		if( newRanking != oldRanking )
		{
			// The flash follows whichever label UpdateRRDisplay has just activated.
			if( robotRankingLabel.gameObject.activeSelf )
			{
				rRChangedFlashAnim.Play( robotRankingChangedAnim );
			}
			else if( megaRankingLabel.gameObject.activeSelf )
			{
				rRChangedFlashAnim.Play( megaRankingChangedAnim );
			}
		}
	}
	
	void UpdateRRDisplay()
	{
		// With no inside cubes the regular display is shown; otherwise the mega display is shown.
		if (!TierStateService.HasInsideCubes())
		{
			robotRankingLabel.gameObject.SetActive(true);
			megaRankingLabel.gameObject.SetActive(false);
			robotRankingHeadingLabel.gameObject.SetActive(true);
			megaRankingHeadingLabel.gameObject.SetActive(false);
			
			// The label is clamped: a ranking of 400000 against a ceiling of 300000 shows 300000.
			float clampedRanking = Mathf.Clamp( currentRobotRanking, 0f, maxRegularRobotRanking );
            robotRankingLabel.text = GameObjectUtility.FormatCompactNumber(clampedRanking);
			
			float normalValue = CalculateNormalRRValue ( 0f, maxRegularRobotRanking);
			
			currentRRSlider.value = normalValue;
			megaRRSlider.value = 0f;
		}
		else
		{
			megaRankingLabel.gameObject.SetActive(true);
			robotRankingLabel.gameObject.SetActive(false);
			megaRankingHeadingLabel.gameObject.SetActive(true);
			robotRankingHeadingLabel.gameObject.SetActive(false);
			
			float clampedRanking = Mathf.Clamp( currentRobotRanking, minMegaRobotRanking, maxMegaRobotRanking );
            megaRankingLabel.text = GameObjectUtility.FormatCompactNumber(clampedRanking);
			
			float normalValue = CalculateNormalRRValue ( minMegaRobotRanking, maxMegaRobotRanking);
			
			// In mega mode the regular slider is shown full and the mega slider carries the value.
			currentRRSlider.value = 1f;
			megaRRSlider.value = normalValue;
		}
	}

	float CalculateNormalRRValue( float currentMin, float currentMax )
	{
		// The root spreads out low values: with rootScale 2, a range of 0 to 300000 and a ranking
		// of 75000, the result is sqrt(75000)/sqrt(300000) = 0.5. Rankings below the minimum clamp
		// to 0.
		float maxRankingTemp = Mathf.Pow( currentMax - currentMin, 1f / rootScale );
		float robotRankingTemp = Mathf.Pow( Mathf.Clamp( currentRobotRanking - currentMin, 0f, currentMax - currentMin ), 1f / rootScale );
		
		if( maxRankingTemp <= 0f )
			return currentRobotRanking >= currentMin ? 1f : 0f;
		return robotRankingTemp / maxRankingTemp;
	}
}
}
