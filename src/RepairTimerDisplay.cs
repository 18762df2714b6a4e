/*
 * Shows the repair-station display. On injection it registers with the injected IdleEngine and
 * subscribes to station entered and left events that show or hide the auto-repair-on panel. It
 * then starts with the object and every label hidden. OnDestroy removes both listeners.
 */
using UnityEngine;
using Svelto.IoC;

public sealed class RepairTimerDisplay : MonoBehaviour, ComponentBase2
{
    public UILabel repairCostOnLabel;
    public UILabel repairCostOffLabel;
    public UILabel pushRLabel;
    public GameObject autoRepairOffPanel;
    public UILabel autorepairLabel;
    public UISprite autorepairSprite;
    public GameObject autoRepairOnPanel;

    [Inject]
    internal IdleEngine RepairService { private get; set; }
    
    [Inject]
    internal RepairStationLocator StationLocator { private get; set; }

    public void OnDependenciesInjected()
    {
        RepairService.SetRepairDisplay(this);
        RepairService.AddRepairStationEnteredListener(RepairConstraintMet);
        RepairService.AddRepairStationLeftListener(RepairConstraintFailed);
        
        // Only the root is deactivated; autoRepairOnPanel is set active, so it shows as soon as
        // the root is shown, until a station-left event arrives.
        gameObject.SetActive(false);
        autoRepairOffPanel.SetActive(false);
        autoRepairOnPanel.SetActive(true);

        repairCostOnLabel.gameObject.SetActive(false);
        repairCostOffLabel.gameObject.SetActive(false);
        pushRLabel.gameObject.SetActive(false);
        autorepairLabel.gameObject.SetActive(false);
        autorepairSprite.gameObject.SetActive(false);
    }
    
    void OnDestroy()
    {
        // Removing both listeners stops the service from calling back into a destroyed component.
        RepairService.RemoveRepairStationLeftListener(RepairConstraintFailed);
        RepairService.RemoveRepairStationEnteredListener(RepairConstraintMet);
    }

    private void RepairConstraintMet()
    {
        autoRepairOnPanel.SetActive(true);
    }

    private void RepairConstraintFailed()
    {
        autoRepairOnPanel.SetActive(false);
    }
    
    /// <summary>
    /// Start runs only once the object is first active, so positioning waits until the display is
    /// shown.
    /// </summary>
    private void Start()
    {
        var stationTransform = StationLocator.GetRepairStation();
            
        if (stationTransform != null)
        {
            // A station at (10, 0, 5) puts the display at (10, 1, 5).
            transform.position = stationTransform.position + Vector3.up;
        }
    }
}
