/*
 * Command that converts two grid positions to world space and asks the orbit camera to fit both
 * into view around their midpoint, passing the instant flag through.
 */
using UnityEngine;

internal sealed class MidpointCameraCommand : Svelto.Command.ICommand {
	private Byte3 _from;
	private Byte3 _to;
	private Vector3 _center;
	private bool _instant;
	private CameraOrbitController _cameraRig;
	private Vector3[] _corners = new Vector3[2];

	public MidpointCameraCommand(Byte3 from, Byte3 to, bool instant) {
		_from = from;
		_to = to;
		_instant = instant;
	}

	[Svelto.IoC.Inject]
	internal CameraOrbitController CameraRig
	{
		private get	{
			return _cameraRig;
		}
		set
		{
			_cameraRig = value;
		}
	}

	public void Execute() {
		_corners[0] = VoxelMath.ToWorldPosition(_from, TargetType.Player);
		_corners[1] = VoxelMath.ToWorldPosition(_to, TargetType.Player);
		// The centre is the average of the two corners, so corners (0,0,0) and (2,4,6) give
		// (1,2,3).
		_center = (_corners[0] + _corners[1]) / 2f;
		CameraRig.FitBoundsToView(_corners, _center, _instant);
	}
}
