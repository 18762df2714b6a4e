/*
 * Shows used CPU against the current maximum on a label and slider, plus a second slider measured
 * against the tier minimum. Injected callbacks each update shared fields and then redraw: the
 * maximum and text scale, the current CPU, the tier list, and the player tier. Until tier data has
 * loaded and a tier or maximum update has arrived, the minimum stays at its default.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utility;

namespace Mothership
{
public sealed class HUDCPUPowerGauge : MonoBehaviour
{
	private CubeSpawnRules _service;
	private ITierData _tierData;
	private ICubeCountTracker _aIStateService;

	[Svelto.IoC.Inject]
	internal CubeSpawnRules Service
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
	internal ICubeCountTracker AIStateService
	{
		private get { return _aIStateService; }
		set { _aIStateService = value; }
	}
	
	public UILabel cpuPowerLabel;
	public UISlider cpuPowerSlider;
	public UISlider cpuMinSlider;
	public Color validColor = Color.white;
	public Color invalidColor = new Color(0.9137f, 0f, 0f);
	
	/// <summary>
	/// This value is 1-based; it is used as index playerTier - 1 into cpuAllocationsList.
	/// </summary>
	uint playerTier = 1;
	uint currentCPU;
	uint maxCPU;
	/// <summary>
	/// Set to 0 when no tier data has loaded, which skips the min-slider update in
	/// DisplayPowerGauge.
	/// </summary>
	uint currentTierMinLimit = 1;
	private List<uint> cpuAllocationsList;
	
	float tierTextScale = 1f;

    void Awake()
    {
        // instanceNum and the static counter only feed the warning and error text, to tell
        // instances apart.
        instanceNum = ++uniqueInstanceCounter;
    }
	
	void Start ()
	{
		// A maximum change recomputes the minimum bar before redrawing, because the bar's width
		// depends on maxCPU.
		Service.RegisterPowerListener( (uint maxArenaSize, float tierTextScale) => {
			maxCPU = maxArenaSize;
			this.tierTextScale = tierTextScale;
			UpdateCPUValue_tierUpdate ();
			DisplayPowerGauge ();
		});	
		Service.RegisterTotalListener (OnCPUUpdated);
		TierData.RegisterOnTierDataLoaded (OnTierDataLoaded);		
		
		AIStateService.AddCountListener(delegate(uint t)
		{
			playerTier = t;
			UpdateCPUValue_tierUpdate ();
			DisplayPowerGauge ();
		});
	}

    void OnCPUUpdated(uint _currentCPU)
    {
        currentCPU = _currentCPU;
        DisplayPowerGauge();
    }

	
	void OnTierDataLoaded ( List<float> boardGridSizesList, List<uint> cpuMinList, List<uint> cpuMaxList, List<string> tierNameList )
	{
		// Only stores the list; the next tier or maximum update applies it.
		cpuAllocationsList = cpuMinList;
	}	

    void DisplayPowerGauge()
    {
        // With zero CPU the gauge keeps whatever it last showed. For example, 450/500 gives a
        // white label and slider 0.9, while 600/500 gives a red label and the slider clamped to 1.
        if (currentCPU != 0)
        {
            cpuPowerLabel.text = CurrentCPUValueString();
            if (currentCPU > maxCPU)
            {
                cpuPowerLabel.color = invalidColor;
            }
            else
            {
                cpuPowerLabel.color = validColor;
            }

            // If maxCPU is 0, float division gives Infinity, which Clamp01 turns into 1.
            float normalValue = Mathf.Clamp01 ((float)currentCPU / (float)maxCPU);
            this.cpuPowerSlider.value = normalValue;

            if( currentTierMinLimit > 0 )
            this.cpuMinSlider.value = (float)Mathf.Clamp01 ( ( (float)currentCPU / (float)currentTierMinLimit));
        }
    }

    private void UpdateCPUValue_tierUpdate()
    {
		if (cpuAllocationsList != null)
		{
			// For example, tier 3 reads index 2.
			currentTierMinLimit = cpuAllocationsList[(int)playerTier - 1 ];
		}
		else
		{
			currentTierMinLimit = 0;
		}
		
		float cpuMinLimitNormalValue = 0f;
		
		// The minimum's share of the maximum sets the bar's x scale, for example a minimum of 200
		// and a maximum of 800 give 0.25.
		if(maxCPU>0f)
			cpuMinLimitNormalValue =Mathf.Clamp01 ( currentTierMinLimit / (float)maxCPU );
		
		// A failure here is logged and reported with the instance numbers instead of escaping the
		// callback.
		try
		{
        this.cpuMinSlider.transform.localScale = new Vector3 (cpuMinLimitNormalValue, 1f, 1f);
			}
		catch(Exception e)
		{
			Utility.Console.LogWarning ("cpuMinSlider error" );
			Utility.Console.LogWarning ("instance num : " + instanceNum + " / " + uniqueInstanceCounter );
            ErrorReporter.LogError( "cpu.error", "instance num : " + instanceNum + " / " + uniqueInstanceCounter,  e.StackTrace, null );
		}
    }
    
    private string CurrentCPUValueString()
    {
        string message = currentCPU.ToString() + "/" + maxCPU.ToString() + " CPU";
        
        // The integer part is appended, for example scale 2.7 gives "450/500 CPU Up: 2".
        if(tierTextScale > 1f)
        {
            message += " Up: " + ((int)tierTextScale).ToString();
        }


    	return message;
    }

	private static int uniqueInstanceCounter = 0;
	private int instanceNum = 0;	
}
}
