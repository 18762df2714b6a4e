/*
 * Keeps one particle effect per target id for cube views that are not player slots, plays it when
 * asked by id and stops it when a stop-id event arrives. Injection subscribes both listeners and
 * framework destruction unsubscribes them and empties the map. SetData must run before PlayEffect,
 * because Play reads the template from _data and SetData also preallocates three pool items. Each
 * effect measures its collider bounds once, then on every Play parents a pooled particle object at
 * that centre, sizes it, and reports itself as playing for 10 seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using Simulation;
using Svelto.Context;
using Svelto.IoC;
using Svelto.Tasks;

sealed class AlignmentRectifierPresenter : ComponentBase2, IWaitForFrameworkDestruction
{
   AlignmentRectifierData _data;
   [Inject] internal GameObjectPool EffectPool { private get; set; }
   [Inject] internal ButtonService IdEvents { private get; set; }
   [Inject] internal EventBus PlayerEvents { private get; set; }
   [Inject] internal TargetAssignments EntityLookup { private get; set; }
   /// <summary>
   /// Keyed by target id; a later view for the same id replaces the earlier entry, and entries are
   /// only removed by OnFrameworkDestroyed.
   /// </summary>
   Dictionary<int, AlignmentRectifierEffect> _alignmentRectifiers = new Dictionary<int, AlignmentRectifierEffect>();

   public void OnDependenciesInjected()
   {
      PlayerEvents.AddStatusListener(OnCubeViewCreated);
      IdEvents.AddIdListener(OnStopRequested);
   }

   public void OnFrameworkDestroyed()
   {
      PlayerEvents.RemoveStatusListener(OnCubeViewCreated);
      IdEvents.RemoveIdListener(OnStopRequested);

      _alignmentRectifiers.Clear();
   }

   public void ClearData(AlignmentRectifierData data)
   {
      _data = null;
   }

   public void SetData(AlignmentRectifierData data)
   {
      _data = data;

      EffectPool.Preallocate(_data.particleEffectTemplate, kMaxParticleEffectPoolItems);
   }

   public void PlayEffect(int rectifierid)
   {
      AlignmentRectifierEffect rectifier;
      // Ids with no registered effect are ignored.
      if (_alignmentRectifiers.TryGetValue(rectifierid, out rectifier))
      {
         rectifier.Play(_data);
      }
   }

   void OnStopRequested(int rectifierid)
   {
      AlignmentRectifierEffect rectifier;
      // IsPlaying stays true only until the timeout of the latest Play, so a stop request after
      // that is ignored.
      if (_alignmentRectifiers.TryGetValue(rectifierid, out rectifier) && rectifier.IsPlaying())
      {
         rectifier.Stop();
      }
   }

   void OnCubeViewCreated(CubeViewInfo info)
   {
      // Player slots never get an effect.
      if (!EntityLookup.IsPlayerSlot(info.targetId))
      {
         _alignmentRectifiers[info.targetId] = new AlignmentRectifierEffect(info.view.gameObject, EffectPool);
      }
   }


   /// <summary>
   /// Wraps one cube view: the bounds are measured once in the constructor and reused on every
   /// Play.
   /// </summary>
   sealed class AlignmentRectifierEffect 
   {
      public AlignmentRectifierEffect(GameObject gameObject, GameObjectPool gameobjectPoolService)
      {
         // Assumes the view has a Rigidbody somewhere in its hierarchy; its object becomes the
         // parent of every spawned effect.
         var mainCollider = gameObject.GetComponentInChildren<Rigidbody>();
         _colliderObject = mainCollider.gameObject;

         _GameObjectPoolService = gameobjectPoolService;

         AssignMainColliderParticleParameters(mainCollider);
      }

      public bool IsPlaying()
      {
         return _active;
      }

      void SetPlaying(bool active)
      {
         _active = active;
      }

      public void Play(AlignmentRectifierData data)
      {
         // Each Play takes a fresh pooled object and replaces _activePopParticleEffect, so Stop
         // acts only on the most recent one.
         var rectifierGO = _GameObjectPoolService.Use(data.particleEffectTemplate);
         rectifierGO.SetActive(true);
         _activePopParticleEffect = rectifierGO.GetComponent<AlignmentRectifierEffectView>();

         // Parenting makes the effect follow the collider; the local position is the bounds centre
         // already converted into that object's space.
         rectifierGO.transform.parent = _colliderObject.transform;
         rectifierGO.transform.localRotation = Quaternion.identity;
         rectifierGO.transform.localPosition = _mainColliderRelativeCenter;

         _activePopParticleEffect.SetSize(_mainColliderParticleSize);

         _activePopParticleEffect.Play(_GameObjectPoolService, data);

         SetPlaying(true);

         // Each Play gets a new token, and the timeout only clears the flag if no newer Play came.
         // Example: Play at 0s (token 1) and at 6s (token 2); at 10s token 1 no longer matches and
         // does nothing, and at 16s token 2 clears it.
         int playId = ++_playId;
         TaskRunner.Instance.Run(new TimingOutTask(10f, () => { if (playId == _playId) SetPlaying(false); }).GetEnumerator(), true);
      }

      public void Stop()
      {
         _activePopParticleEffect.Stop();
      }

      // Determine the size and relative center of the collider object
      private void AssignMainColliderParticleParameters(Rigidbody mainColliderRigidBody)
      {
         // GetComponentsInChildren also returns colliders on the rigidbody's own object.
         Collider[] childColliders = mainColliderRigidBody.GetComponentsInChildren<Collider>();

         if (childColliders.Length > 0)
         {
            Bounds encapsBounds = new Bounds(Vector3.zero, Vector3.zero);

            for (int i = 0; i < childColliders.Length; ++i)
            {
               Collider childCollider = childColliders[i];

               // Colliders on this layer are left out of the measured volume.
               if (childCollider.gameObject.layer != Layers.LayerIndex18)
               {
                  // A zero-size box marks "nothing yet", so the first collider replaces it instead
                  // of being merged with a box at the world origin.
                  if (encapsBounds.size.sqrMagnitude > 0)
                  {
                     encapsBounds.Encapsulate(childCollider.bounds);
                  }
                  else
                  {
                     encapsBounds = childCollider.bounds;
                  }
               }
            }

            // Half the box diagonal, the radius of a sphere around it: a 2x2x2 box gives √3 ≈
            // 1.73.
            _mainColliderParticleSize = (encapsBounds.center - encapsBounds.min).magnitude;
            // If every collider was skipped by layer, the box is still zero-size at the world
            // origin, so size is 0 and the centre is the world origin in local space.
            _mainColliderRelativeCenter = mainColliderRigidBody.transform.InverseTransformPoint(encapsBounds.center);
         }
         else
         {
            // With no colliders the effect sits at the rigidbody object's origin with zero size.
            _mainColliderRelativeCenter = Vector3.zero;
            _mainColliderParticleSize = 0;
         }
      }

      GameObject _colliderObject;
      GameObjectPool _GameObjectPoolService;
      AlignmentRectifierEffectView _activePopParticleEffect;

      Vector3 _mainColliderRelativeCenter = new Vector3(0, 0, 0);
      // uniform sphere estimate
      float _mainColliderParticleSize = 0;

      bool _active;
      int _playId;
   }

   const int kMaxParticleEffectPoolItems = 3;
}
