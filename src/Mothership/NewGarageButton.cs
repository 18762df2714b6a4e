/*
 * The slot of the garage's slot bar that offers a new garage slot: the labels of its price.
 */
using UnityEngine;

namespace Mothership
{
    internal sealed class NewGarageButton : MonoBehaviour
    {
        public UILabel[] newGaragePriceLabel;
    }
}
