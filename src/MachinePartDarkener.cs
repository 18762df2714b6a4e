/*
 * Plays a part's repair transition in one of two modes: fading a resolved float shader property on
 * child materials from a damaged value up to 1, or raising a cube's health toward its maximum and
 * passing the cube data to the chunk mesh manager at each step. BeginDarkening prepares the
 * material mode, and BindHealthData switches to the health mode. PlayRepairAnimation runs the
 * matching routine on a task, which destroys this component once the elapsed time reaches the
 * duration. OnDestroy raises the destroyed callback and stops any task.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MachinePartDarkener : MonoBehaviour
{
	public const float MAX_HEALTH_PERCENT = 0.8f;

	/// <summary>
	/// Defaults to an empty method so OnDestroy can invoke it without a null check.
	/// </summary>
	public Action OnMachinePartDarkenerDestroyed = DoNothing;

	private ChunkMeshManager chunkMeshManager;

	private bool usesHealthData;

	private float damagedHealth;

	private List<Transform> rootTransforms;

	private List<Material> materials = new List<Material>();

	private float healthOffset;

	private float elapsedTime;

	private float duration;

	private Svelto.Tasks.TaskRoutine animationTask;

	private CubeData cubeData;

	private int startHealth;

	/// <summary>
	/// Sets the property to 1, the fully repaired value, on each child material that has it, and
	/// keeps those materials for later updates.
	/// </summary>
	public void Initialize()
	{
		var renderers = GetComponentsInChildren<Renderer>();
		foreach (var renderer in renderers)
		{
			foreach (var mat in renderer.materials)
			{
				if (mat.HasProperty(StringResolver.ResolveString(85315076)))
				{
					materials.Add(mat);
					mat.SetFloat(StringResolver.ResolveString(85315076), 1f);
				}
			}
		}
	}

	/// <summary>
	/// a is the animation duration. The damaged value is the health fraction capped at
	/// MAX_HEALTH_PERCENT: 50 of 100 gives 0.5, while 90 of 100 gives 0.8.
	/// </summary>
	internal void BeginDarkening(float a, CubeData b)
	{
		duration = a;
		damagedHealth = Math.Min((float)b.Health / (float)b.MaxHealth, MAX_HEALTH_PERCENT);
		rootTransforms = new List<Transform>();
		Renderer[] array = GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in array)
		{
			Material[] rendererMaterials = renderer.materials;
			foreach (Material material in rendererMaterials)
			{
				if (material.HasProperty(StringResolver.ResolveString(85315076)))
				{
					materials.Add(material);
					material.SetFloat(StringResolver.ResolveString(85315076), damagedHealth);
				}
			}
			if (!HasParentRenderer(renderer))
			{
				rootTransforms.Add(renderer.transform);
			}
		}
		ParticleSystem[] componentsInChildren = GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem particleSystem in componentsInChildren)
		{
			Destroy(particleSystem);
		}
	}

	internal void BindHealthData(float a, CubeData b, ChunkMeshManager c)
	{
		duration = a;
		cubeData = b;
		startHealth = cubeData.Health;
		chunkMeshManager = c;
		usesHealthData = true;
	}

	/// <summary>
	/// Walks up from the renderer's parent until it reaches this object, runs out of parents or
	/// finds a MeshRenderer; it returns false only when this object is reached first.
	/// </summary>
	private bool HasParentRenderer(Renderer a)
	{
		Transform transform = a.transform.parent;
		for (; transform != null && transform != base.transform && transform.GetComponent<MeshRenderer>() == null; transform = transform.parent)
		{
		}
		return !(transform == base.transform);
	}

	/// <summary>
	/// Stops any running animation and returns the part to its damaged state: either the health
	/// captured in BindHealthData or the capped damaged value on the materials.
	/// </summary>
	public void InstantDamage()
	{
		if (animationTask != null)
		{
			animationTask.Stop();
			animationTask = null;
		}
		if (usesHealthData)
		{
			cubeData.Health = startHealth;
			chunkMeshManager.QueueRemoval(cubeData);
		}
		else
		{
			using (List<Material>.Enumerator enumerator = materials.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Material material = enumerator.Current;
					material.SetFloat(StringResolver.ResolveString(85315076), damagedHealth);
				}
			}
		}
	}

	public void SetHealth(float health)
	{
		foreach (var material in materials)
		{
			material.SetFloat(StringResolver.ResolveString(85315076), health);
		}
	}

	public void InstantRepair()
	{
		if (usesHealthData)
		{
			cubeData.Health = cubeData.MaxHealth;
			chunkMeshManager.QueueRemoval(cubeData);
		}
		else
		{
			using (List<Material>.Enumerator enumerator = materials.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Material material = enumerator.Current;
					material.SetFloat(StringResolver.ResolveString(85315076), 1f);
				}
			}
		}
		// Setting the elapsed time to the full duration makes a still-running routine finish on
		// its next step, where it applies the end value and destroys this component.
		this.elapsedTime = duration;
	}

	public bool HasAnimationStarted()
	{
		return animationTask != null;
	}

	public void PlayRepairAnimation()
	{
		// Restarting resets the part to its damaged state first, so each run begins from the same
		// point.
		if (animationTask != null)
		{
			InstantDamage();
		}
		elapsedTime = 0.0f;
		MachinePartDarkener machinePartDarkener = this;
		Svelto.Tasks.TaskRoutine taskRoutine = TaskRunner.Instance.CreateTask();
		IEnumerator enumerator;
		if (!usesHealthData)
		{
			enumerator = MaterialFadeRoutine();
		}
		else
		{
			enumerator = HealthLerpRoutine();
		}
		machinePartDarkener.animationTask = taskRoutine.Start(enumerator, true);
	}

	private IEnumerator HealthLerpRoutine()
	{
		while (true)
		{
			elapsedTime += Time.deltaTime;
			if (elapsedTime < duration)
			{
				// The cast to int truncates; with a start of 40, a maximum of 100 and half the
				// duration gone, health becomes 70.
				cubeData.Health = (int)Mathf.Lerp(startHealth, cubeData.MaxHealth, elapsedTime / duration);
				chunkMeshManager.QueueRemoval(cubeData);
				yield return null;
				continue;
			}
			cubeData.Health = cubeData.MaxHealth;
			chunkMeshManager.QueueRemoval(cubeData);
			Destroy(this);
			break;
		}
	}

	private IEnumerator MaterialFadeRoutine()
	{
		while (true)
		{
			elapsedTime += Time.deltaTime;
			if (elapsedTime < duration)
			{
				// The offset grows linearly from 0 toward the gap up to 1; with a damaged value of
				// 0.5, a duration of 2 and 1 second elapsed, it is 0.25, so the property is 0.75.
				healthOffset = elapsedTime / duration * (1.0f - damagedHealth);
				foreach (Material item in materials)
				{
					item.SetFloat(StringResolver.ResolveString(85315076), damagedHealth + healthOffset);
				}
				yield return null;
				continue;
			}
			foreach (Material item2 in materials)
			{
				healthOffset = 1.0f - damagedHealth;
				item2.SetFloat(StringResolver.ResolveString(85315076), 1.0f);
			}
			Destroy(this);
			break;
		}
	}

	private void OnDestroy()
	{
		OnMachinePartDarkenerDestroyed();
		if (animationTask != null)
		{
			animationTask.Stop();
			animationTask = null;
		}
	}

	private static void DoNothing()
	{
	}
}
