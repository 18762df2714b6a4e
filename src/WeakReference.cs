/*
 * Typed wrapper over WeakReference. Target casts the base target to T, so it returns null once the
 * object has been collected, and the setter only accepts a T.
 */
using System;

/// <summary>
/// Describes a weak reference that isn't protected against GC
/// </summary>
[Serializable]
public class WeakReference<T> : WeakReference where T : class
{
   public WeakReference(T target) : base(target) { }
   public WeakReference(T target, bool trackResurrection) : base(target, trackResurrection) { }
   
   protected WeakReference(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

   new public T Target
   {
      get { return (T)base.Target; }
      set { base.Target = value; }
   }
}
