/*
 * Holds view state for one target id. Visibility, locking, weapon raycast and rigidbody are
 * resolved once in the constructor and never refreshed. The renderer and particle system stay null
 * until Bind attaches a game object.
 */
using System.Collections.Generic;
using UnityEngine;

sealed class TargetViewModel
{
   public RailGunWeapon entity;
   public Transform viewTransform;
   public List<RailGunWeapon> entityList = new List<RailGunWeapon>();

   int _targetId;
   bool _visible;
   bool _locked;
   MeshRenderer _meshRenderer;
   ParticleSystem _particles;
   Rigidbody _body;
   WeaponRaycast _weaponRaycast;

   public TargetViewModel(int targetId, BodyLookup bodies, WeaponRaycastContainer raycasts, TargetAssignments assignments, TargetIndexTable indices)
   {
      SetTargetId(targetId);
      // This Player-type index, not the target id, is the key for both the raycast and the
      // rigidbody lookups.
      int extra = indices.GetExtra(TargetType.Player, GetTargetId());
      // Visible exactly when the id is a player slot.
      SetVisible(assignments.IsPlayerSlot(GetTargetId()));
      SetLocked(assignments.IsSameSlotAsPlayer(TargetType.Player, GetTargetId()));
      SetWeaponRaycast(raycasts.GetWeaponRaycast(extra));
      SetBody(bodies.GetRigidbody(TargetType.Player, extra));
   }

   public int GetTargetId()
   {
      return _targetId;
   }

   void SetTargetId(int targetId)
   {
      _targetId = targetId;
   }

   public bool IsVisible()
   {
      return _visible;
   }

   void SetVisible(bool visible)
   {
      _visible = visible;
   }

   public bool IsLocked()
   {
      return _locked;
   }

   void SetLocked(bool locked)
   {
      _locked = locked;
   }

   public MeshRenderer GetMeshRenderer()
   {
      return _meshRenderer;
   }

   void SetMeshRenderer(MeshRenderer meshRenderer)
   {
      _meshRenderer = meshRenderer;
   }

   public ParticleSystem GetParticles()
   {
      return _particles;
   }

   void SetParticles(ParticleSystem particles)
   {
      _particles = particles;
   }

   public Rigidbody GetBody()
   {
      return _body;
   }

   void SetBody(Rigidbody body)
   {
      _body = body;
   }

   public WeaponRaycast GetWeaponRaycast()
   {
      return _weaponRaycast;
   }

   void SetWeaponRaycast(WeaponRaycast weaponRaycast)
   {
      _weaponRaycast = weaponRaycast;
   }

   public void Bind(GameObject gameObject)
   {
      // GetComponentInChildren checks the object itself and then its active children, returning
      // the first match or null.
      viewTransform = gameObject.GetComponent<Transform>();
      SetMeshRenderer(gameObject.GetComponentInChildren<MeshRenderer>());
      SetParticles(gameObject.GetComponentInChildren<ParticleSystem>());
   }
}
