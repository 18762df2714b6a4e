/*
 * The ping type selector of the HUD: the ping-type button under the pointer reports itself each
 * frame and becomes the selected type, drawn as selected; on a frame with no button reported the
 * selection goes back to UNKNOWN.
 */
using Svelto.ES.Legacy;
using UnityEngine;

namespace Simulation
{
    public sealed class PingSelectorBehaviour : MonoBehaviour, IPingSelectorComponent, IComponent
    {
        PingType _selected = PingType.UNKNOWN;
        bool _hoveredThisFrame;

        public PingType GetSelectedPingType()
        {
            return _selected;
        }

        public void HoverButton(PingType pingType)
        {
            _hoveredThisFrame = true;
            if (_selected != pingType)
            {
                _selected = pingType;
                SelectButtons();
            }
        }

        void LateUpdate()
        {
            if (!_hoveredThisFrame && _selected != PingType.UNKNOWN)
            {
                _selected = PingType.UNKNOWN;
                SelectButtons();
            }
            _hoveredThisFrame = false;
        }

        void SelectButtons()
        {
            PingTypeButtonBehaviour[] buttons = GetComponentsInChildren<PingTypeButtonBehaviour>();
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].SelectPingType(buttons[i].GetPingType() == _selected);
            }
        }
    }
}
