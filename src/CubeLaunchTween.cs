/*
 * Animates a newly placed block into its rest pose over 0.3 seconds. Launch records the rest pose,
 * shifts the block toward the world start point and shrinks it. Update then slides it home,
 * unrolls a spin about its x axis and grows it. Finishing restores the rest pose and destroys the
 * component; disabling, or a change reported by the ChunkMeshManager, restores the pose and
 * unsubscribes.
 */
using System;
using UnityEngine;

public sealed class CubeLaunchTween : MonoBehaviour
{
	public Vector3 WorldStartPosition
	{
		set
		{
			this.worldStartPos = value;
		}
	}

	private Vector3 GetStartPosition()
	{
		return this.worldStartPos;
	}

	public Vector3 WorldEndPosition
	{
		set
		{
			this.worldEndPos = value;
		}
	}

	private Vector3 GetEndPosition()
	{
		return this.worldEndPos;
	}

	private void Start()
	{
		this.totalTime = 0f;
		this.initialRotation = base.transform.localRotation;
	}

	internal void Launch(ChunkMeshManager sub)
	{
		this.growObject = sub;
		this.growObject.AddChangeListener(new Action(this.OnDisable));
		this.parentScale = base.transform.parent.localScale.x;
		this.initialScale = base.transform.localScale;
		this.initialPosition = base.transform.localPosition;
		Vector3 vector = this.GetStartPosition() - this.GetEndPosition();
		// Start-minus-end offset turned into the parent's local directions.
		Vector3 vector2 = base.transform.parent.InverseTransformDirection(vector);
		base.transform.localPosition = this.initialPosition + vector2 / this.parentScale;
		base.transform.localScale = this.initialScale * 0.3f;
	}

	private void Update()
	{
		this.totalTime += Time.deltaTime;
		if (this.totalTime > 0.3f)
		{
			base.transform.localPosition = this.initialPosition;
			base.transform.localScale = this.initialScale;
			base.transform.localRotation = this.initialRotation;
			CubeLaunchTween component = base.gameObject.GetComponent<CubeLaunchTween>();
            UnityEngine.Object.Destroy(component);
		}
		else
		{
			// Example at 0.15 s: num is 0.5, so half the offset remains, the x rotation is 135
			// degrees and the scale is 0.65 of rest.
			float num = this.totalTime / 0.3f;
			float num2 = 1f - num;
			Vector3 vector = (this.GetStartPosition() - this.GetEndPosition()) * num2;
			Vector3 a = base.transform.parent.InverseTransformDirection(vector);
			// Dividing by the parent's x scale turns the world-sized offset into local units.
			base.transform.localPosition = this.initialPosition + a / this.parentScale;
			float num3 = num2 * 270f;
			base.transform.localEulerAngles = new Vector3(num3, 0f, 0f);
			base.transform.localScale = this.initialScale * (0.3f + num * 0.7f);
		}
	}

	private void OnDisable()
	{
		base.transform.localPosition = this.initialPosition;
		base.transform.localScale = this.initialScale;
		base.transform.localRotation = this.initialRotation;
		// A new delegate for the same method equals the one added in Launch, so removal succeeds.
		this.growObject.RemoveChangeListener(new Action(this.OnDisable));
		if (base.isActiveAndEnabled)
		{
			UnityEngine.Object.Destroy(this);
		}
	}

	private Quaternion initialRotation;

	private Vector3 initialPosition;

	private Vector3 initialScale;

	private float totalTime;

	private float parentScale;

	private ChunkMeshManager growObject;

	private Vector3 worldStartPos;

	private Vector3 worldEndPos;
}
