/*
 * Owns a WeaponAccuracyCalculator built in Awake, so it exists before Start calls Initialize.
 * After that, UpdateAccuracy runs every frame.
 */
using UnityEngine;

public sealed class WeaponAccuracyTracker : MonoBehaviour
{
   private WeaponAccuracyCalculator accuracyCalculator;

   private void SetAccuracy(WeaponAccuracyCalculator calculator)
   {
      accuracyCalculator = calculator;
   }

   internal WeaponAccuracyCalculator GetAccuracy()
   {
      return accuracyCalculator;
   }

   void Awake()
   {
      SetAccuracy(new WeaponAccuracyCalculator(this));
   }

   void Start()
   {
      GetAccuracy().Initialize();
   }

   void Update()
   {
      GetAccuracy().UpdateAccuracy();
   }
}
