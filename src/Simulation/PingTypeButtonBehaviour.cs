/*
 * Handles one ping-type button. It greys out or re-enables every UIButton on the object, reports
 * hover to the parent PingSelectorBehaviour each frame, and switches the selected look (hover
 * state, scaling and a sound) when the selection changes.
 */
using System.Collections.Generic;
using Fabric;
using UnityEngine;

namespace Simulation
{
    public class PingTypeButtonBehaviour : MonoBehaviour
    {
        [SerializeField]
        PingType type;

        List<UIButton> buttons;
        ButtonScaling scaleEffect;
        private bool isSelected = false;
        private List<string> uiWidgetNames;

        public PingType GetPingType()
        {
            return type;
        }

        void Start()
        {
            // The lists are filled in Start, so ChangeButtonColorToGray and SelectPingType rely on
            // Start having run.
            buttons = new List<UIButton>(GetComponents<UIButton>());
            scaleEffect = GetComponent<ButtonScaling>();

        }

        public void ChangeButtonColorToGray(bool gray)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                // Disabling every button greys them out. Re-enabling also forces the Normal state
                // immediately, so no leftover state is shown.
                buttons[i].isEnabled = !gray;

                if (!gray)
                {
                    buttons[i].SetState(UIButtonColor.State.Normal, true);
                }
            }
        }

        void Update()
        {
            // Only the first UIButton's state is checked, and it is looked up every frame.
            var myUiButton = GetComponent<UIButton>();

            if (myUiButton.state == UIButtonColor.State.Hover)
            {
                // Reported on every frame the button is hovered, not just on entry.
                transform.parent.GetComponent<PingSelectorBehaviour>().HoverButton(type);          
            }            
        }

        public void SelectPingType(bool newIsSelect)
        {
           // Repeated calls with the same value do nothing, so the sound plays once per selection.
           if (isSelected != newIsSelect)
            {
                // Only the first button's enabled flag is checked. While greyed out, isSelected
                // stays unchanged, so a later call after re-enabling still applies.
                if (buttons[0].isEnabled)
                {
                    if (newIsSelect)
                    {
                        for (int i = 0; i < buttons.Count; i++)
                        {
                            buttons[i].SetState(UIButtonColor.State.Hover, true);
                        }

                        scaleEffect.OnHover(true);

                        EventManager.Instance.PostEvent("uiSelectPing", EventAction.PlaySound);
                    }
                    else
                    {
                        for (int i = 0; i < buttons.Count; i++)
                        {
                            buttons[i].SetState(UIButtonColor.State.Normal, true);
                        }
                        scaleEffect.OnHover(false);
                    }

                    isSelected = newIsSelect;
                }
            }
        }
    }
}
