/*
 * Crosshair view that, after the base colour update, shows the nano beam range indicator only
 * while the registry reports any crosshair shown.
 */
using UnityEngine;

internal sealed class NanoBeamCrosshairWidget : CrosshairView
{
	private NanoBeamCrosshairInfo _nanoBeamCrosshair;

	public NanoBeamCrosshairWidget(GameObject crosshair, GameObject parent, CrosshairRegistry crosshairRegistry, CrosshairWidget widget)
		: base(crosshair, parent, crosshairRegistry, widget)
	{
		_nanoBeamCrosshair = widget.NanoBeamCrosshair;
	}

	internal override void UpdateColours()
	{
		base.UpdateColours();
		_nanoBeamCrosshair.RangeIndicator.SetActive(registry.IsAnyShown());
	}
}
