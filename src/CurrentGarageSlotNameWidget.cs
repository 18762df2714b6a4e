/*
 * Keeps the UILabel on this object showing the current garage slot name. The slot source updates
 * it when it publishes a name, and the purchase manager updates it when a save starts and when it
 * ends. Awake fetches the label, injection wires the callbacks, and OnDestroy removes the same
 * handlers.
 */
using System;

using Svelto.IoC;

using UnityEngine;

public sealed class CurrentGarageSlotNameWidget : MonoBehaviour, IInjectable
{
  private UILabel label;

  #region framework
  public void Awake()
  {
    this.label = base.GetComponent<UILabel>();
  }

  public void OnDependenciesInjected()
  {
    // SlotNameSource may be absent, so its subscription is optional; GarageDataSource is used
    // without a check.
    if (this.SlotNameSource != null)
    {
      this.SlotNameSource.AddGarageNameListener(new Action<string>(this.SetName));
    }
    this.GarageDataSource.AddOnSaveStartDelegate(new Action<string>(this.SetName));
    this.GarageDataSource.AddOnSaveEndDelegate(new Action<byte[], string, bool, bool>(this.OnSaveEnd));
  }

  private void OnDestroy()
  {
    // New delegates over the same instance methods compare equal to the ones added, so removal
    // finds them.
    this.GarageDataSource.RemoveOnSaveEndDelegate(new Action<byte[], string, bool, bool>(this.OnSaveEnd));
    this.GarageDataSource.RemoveOnSaveStartDelegate(new Action<string>(this.SetName));
    if (this.SlotNameSource != null)
    {
      this.SlotNameSource.RemoveGarageNameListener(new Action<string>(this.SetName));
    }
  }
  #endregion
  [Inject]
  internal GarageController SlotNameSource { private get; set; }
  [Inject]
  internal PurchaseManager GarageDataSource { private get; set; }

  /// <summary>
  /// Only the slot name is used, so the label updates whether or not the save succeeded.
  /// </summary>
  private void OnSaveEnd(byte[] bytes, string slotName, bool success, bool errorMessage)
  {
    this.SetName(slotName);
  }

  private void SetName(string newName)
  {
    this.label.text = newName;
  }
}
