/*
 * Scales a button up while it is hovered or selected and back to its own scale otherwise.
 */
using UnityEngine;

namespace Simulation
{
    public sealed class ButtonScaling : MonoBehaviour
    {
        public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);

        Vector3 normalScale;

        void Awake()
        {
            normalScale = transform.localScale;
        }

        public void OnHover(bool isOver)
        {
            transform.localScale = isOver ? Vector3.Scale(normalScale, hover) : normalScale;
        }
    }
}
