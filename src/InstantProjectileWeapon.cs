/*
 * Hands a weapon's lifecycle to an InstantWeaponBehaviour. The behaviour is created after
 * injection and initialised in Start. It is told of equip and unequip on enable and disable,
 * ticked each Update, and gets EndShot in LateUpdate, after every Update of the frame.
 * GetLogicHandler exposes it as the weapon's controller.
 */
using Svelto.Factories;
using Svelto.IoC;
using UnityEngine;

public sealed class InstantProjectileWeapon : BaseWeapon, ComponentBase2
{
	public GameObject _SuccessfulImpactShieldsPrefab;

	public GameObject _SuccessfulImpactShieldsPrefab_E;

	public GameObject ImpactSelfPrefab;

	private InstantWeaponBehaviour weaponBehaviour;

	[Inject]
	internal IGameObjectFactory GameObjectFactory
	{
		private get;
		set;
	}

	[Inject]
	internal ChunkStorage WeaponDependencies
	{
		private get;
		set;
	}

	public float MaxDamageDistance = 50f;

	public int MinDamage = 1;

	public float MinDamageDistance = 80f;

	internal override WeaponController GetLogicHandler()
	{
		return weaponBehaviour;
	}

	public override void OnDependenciesInjected()
	{
		// The behaviour is created before the base injection handler runs.
		weaponBehaviour = new InstantWeaponBehaviour(this);
		base.OnDependenciesInjected();
	}

	private void Start()
	{
		weaponBehaviour.Initialize(this);
	}

	private void OnEnable()
	{
		// OnEnable can run before injection has created the behaviour, so it is skipped until
		// then.
		if (weaponBehaviour != null)
		{
			weaponBehaviour.OnEquip();
		}
	}

	private void OnDisable()
	{
		if (weaponBehaviour != null)
		{
			weaponBehaviour.OnUnequip();
		}
	}

	private void Update()
	{
		weaponBehaviour.Tick();
	}

	private void LateUpdate()
	{
		weaponBehaviour.EndShot();
	}
}
