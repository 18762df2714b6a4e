/*
 * Shows a cube hint while the mouse hovers a depot cube button. Each frame Update raycasts from
 * the UI camera and refills the hint from the cube catalog only when the hovered collider changes.
 * It then calls FadeInOut, which fades the panel and arrow in after a delay, or fades them out
 * from their current alpha and deactivates them once they are invisible.
 */
using UnityEngine;
using Svelto.IoC;

public sealed class UIDepotHintPopup : HintPopup
{
	[Inject]
	internal ICubeCatalog CubeCatalog
	{
		private get
		{
			return this._cubeCatalog;
		}
		set
		{
			this._cubeCatalog = value;
		}
	}

	protected override void Start()
	{
		base.Start();
		UIAnchor component = base.GetComponent<UIAnchor>();
		if (component != null)
		{
			this._uiRaycastCamera = component.uiCamera;
		}
		this.panel.gameObject.SetActive(false);
	}

	private void FadeInOut(bool fadeIn)
	{
		// Entering the fade-in state restarts from zero alpha and records the start time for the
		// delay.
		if (!this._fadeIn && fadeIn)
		{
			this._fadeIn = true;
			this.panel.gameObject.SetActive(true);
			this.arrowPanel.gameObject.SetActive(true);
			this.panel.alpha = 0f;
			this.arrowPanel.alpha = 0f;
			this._fadeTime = Time.time;
		}
		if (this._fadeIn && !fadeIn)
		{
			this._fadeIn = false;
			// Fade-out starts from the current alpha, so an interrupted fade-in does not jump to
			// full before fading.
			this._alpha = this.panel.alpha;
			this._fadeOutTime = Time.time;
		}
		if (fadeIn)
		{
			if (Time.time - this._fadeTime > this.hintDelayTime)
			{
				// Example: with delay 1 and showSpeed 1, hovering from time 10 gives alpha 0.5 at
				// time 11.5 and full alpha at 12.
				float t = (Time.time - this.hintDelayTime - this._fadeTime) * this.showSpeed;
				float alpha = Mathf.Lerp(0f, 1f, t);
				this.panel.alpha = alpha;
				this.arrowPanel.alpha = alpha;
			}
			this.PositionPopup();
		}
		else
		{
			// With hideSpeed 2, an alpha of 1 reaches zero half a second after the hover ends.
			float t2 = (Time.time - this._fadeOutTime) * this.hideSpeed;
			float alpha2 = Mathf.Lerp(this._alpha, 0f, t2);
			this.panel.alpha = alpha2;
			this.arrowPanel.alpha = alpha2;
			if (this.panel.alpha <= 0f)
			{
				this.panel.gameObject.SetActive(false);
				this.arrowPanel.gameObject.SetActive(false);
			}
		}
	}

	private void Update()
	{
		Ray ray = this._uiRaycastCamera.ScreenPointToRay(Input.mousePosition);
		// Only colliders on the layer named by the resolved string, and within 100 units, are hit.
		int mask = 1 << LayerMask.NameToLayer(StringResolver.ResolveString(85275423));
		if (Physics.Raycast(ray, out this._hit, 100f, mask))
		{
			DepotCubeButton component = this._hit.collider.GetComponent<DepotCubeButton>();
			if (component != null)
			{
				this._cubeTypeID = component.type;
				if (this._lastHitCollider != this._hit.collider)
				{
					this._lastHitCollider = this._hit.collider;
					this.FillInCubeHintInfo(this.CubeCatalog.CubeTypeDataOf(this._cubeTypeID));
				}
				this.FadeInOut(true);
				return;
			}
			this.FadeInOut(false);
		}
		else
		{
			this.FadeInOut(false);
		}
	}

	public float hintDelayTime = 1f;

	public float showSpeed = 1f;

	public float hideSpeed = 2f;

	private Camera _uiRaycastCamera;

	private RaycastHit _hit;

	private CubeTypeID _cubeTypeID;

	private float _fadeTime;

	private float _fadeOutTime;

	private bool _fadeIn;

	private float _alpha = 1f;

	private Collider _lastHitCollider;

	private ICubeCatalog _cubeCatalog;
}
