/*
 * Shows the given victory text on an assigned NGUI label.
 */
using UnityEngine;

public class VictoryLabelSetter : MonoBehaviour
{
   [SerializeField]
   private UILabel victoryLabel;
   
   public void SetVictoryLabel(string victory)
   {
      victoryLabel.text = victory;
   }
}
