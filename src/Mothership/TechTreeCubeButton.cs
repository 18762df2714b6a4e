/*
 * Drives one tech tree button. The button swaps in a child built from one of five state prefabs
 * and keeps a premium countdown ticking. Each state setter builds its prefab through the injected
 * factory, parents it here and gives it a back-reference; the built TechTreeItemState then reads
 * the button's name, sprite and label properties when it is enabled. When the premium end time
 * passes, Update clears it and sends a signal carrying this button toward a TechTreeLayout.
 */
using UnityEngine;
using Svelto.IoC;
using Svelto.Factories;
using Svelto.SignalChain;

namespace Mothership
{
    public sealed partial class TechTreeCubeButton : MonoBehaviour
    {
        public GameObject unlockableState;
        public GameObject lockedState;
        public GameObject nonPremiumState;
        public GameObject purchasedState;
        public GameObject playerLevelLockedState;
        public Color highLightPremiumColour = new Color(10f / 255f, 133f / 255f, 238f / 255f);

        [Inject] internal IGameObjectFactory GameObjectFactory { private get; set; }

        CubeState _state;

        /// <summary>
        /// End of the premium window, in seconds on the Time.realtimeSinceStartup clock. A value of
        /// 0 means no countdown is running.
        /// </summary>
        double _premiumEndTime;

        public CubeTypeID type     { get; set; }
        public string cubeName     { get; set; }
        public string cubeSpriteName { get; set; }
        /// <summary>
        /// Turns false by itself once the end time passes, even before Update resets the field.
        /// </summary>
        public bool needsPremium { get { return _premiumEndTime > Time.realtimeSinceStartup; } }

        TechTreeItemState _techTreeItemState; //Placed into a state ready for show

        public string buttonLabelText
        {
            get; set;
        }
        public string techPointsTier { get; set; }

        public uint playerLevelRequired { get; set; }

        void Update()
        {
            if (_premiumEndTime > 0)
            {//If the item is currently free, the premium state isn't displayed, so no need to update it
                // realtimeSinceStartup ignores timeScale, so pausing the game does not stop the
                // countdown.
                var time = _premiumEndTime - Time.realtimeSinceStartup;

                //Handle the time left ticking
                UpdateTimerLabel(time);

                if (time <= 0)
                {
                    // This branch fires only once, because resetting the end time to 0 stops
                    // further ticks. The targeted signal carries this button as its payload.
                    _premiumEndTime = 0;

                    //Request a GUI refresh
                    var signal = new BubbleSignal<TechTreeLayout>(transform);
                    signal.TargetedDispatch<TechTreeCubeButton>(this);
                }
            }
        }

        void UpdateTimerLabel(double time)
        {
            // Each unit is counted from the full total, and the larger unit is then subtracted.
            // For example, 3725.4 s gives hours 1, minutes 62 and seconds 3725, so the leftovers
            // are 62-60=2 and 3725-3720=5, shown as 01:02:05. The "00" format only pads, so 100
            // hours or more shows three digits.
            var hours = (int)(time / 3600);
            var minutes = (int)(time / 60);
            var seconds = (int)(time);

            var leftoverMinutes = minutes - hours * 60;
            var leftoverSeconds = seconds - minutes * 60;

            // Some state prefabs have no countdown label, and no state exists before the first
            // SetState call, so in those cases the label is not updated.
            if (_techTreeItemState != null && _techTreeItemState.premiumCountdown != null)
            {
                _techTreeItemState.premiumCountdown.text = hours.ToString("00") + ":" + leftoverMinutes.ToString("00") + ":" + leftoverSeconds.ToString("00");
            }
        }

        void SetState(GameObject state)
        {
            //Swap out the currently displayed state with the new one
            if (_techTreeItemState != null)
            {//There is already a state, destroy it
                Destroy(_techTreeItemState.gameObject);
            }

            var newState = GameObjectFactory.Build(state);
            _techTreeItemState = newState.GetComponent<TechTreeItemState>();

            _techTreeItemState.transform.parent = transform;//Put the new techTreeState into our gameobject hierarchy
            _techTreeItemState.transform.localScale = Vector3.one;
            _techTreeItemState.transform.localPosition = Vector3.zero;
            _techTreeItemState.transform.localRotation = Quaternion.identity;

            // This is assigned before activation because TechTreeItemState.OnEnable reads the
            // button's properties through this reference.
            _techTreeItemState.techTreeItem = this;

            _techTreeItemState.gameObject.SetActive(true);
        }

#region State Handling
        public void SetStateUnlockable()
        {
            // The guard stops repeated calls from rebuilding the same prefab; every setter below
            // follows the same pattern.
            if (_state != CubeState.Unlockable)
            {//Not already set to this state
                SetState(unlockableState);

                // The unlockable prefab must carry a UIGenericButtonBroadcaster, whose clicks are
                // routed to this button's transform.
                var forwarder = _techTreeItemState.GetComponent<UIGenericButtonBroadcaster>();
                forwarder.listener = transform;

                _state = CubeState.Unlockable;
                
            }            
        }

        public void SetStateLocked()
        {
            if (_state != CubeState.Locked)
            {
                SetState(lockedState);
                _state = CubeState.Locked;
            }
        }

        public void SetStateNonPremium()
        {
            if (_state != CubeState.NonPremium)
            {
                SetState(nonPremiumState);
                _state = CubeState.NonPremium;
            }
        }

        public void SetStateUnlocked()
        {
            if (_state != CubeState.Unlocked)
            {
                SetState(purchasedState);
                _state = CubeState.Unlocked;
            }
        }

        public void SetStatePlayerLevelLocked()
        {
            if (_state != CubeState.PlayerLevelLocked)
            {
                SetState(playerLevelLockedState);
                _state = CubeState.PlayerLevelLocked;
            }
        }

        public void SetTimeAvailable(float currentRealTime)
        {
            // The argument is stored as the end time itself, so it must be a future
            // realtimeSinceStartup value. A past positive value makes Update expire the item on
            // the next frame, and 0 disables the countdown.
            _premiumEndTime = currentRealTime;

            //Immediately update the countdown
            UpdateTimerLabel(_premiumEndTime - Time.realtimeSinceStartup);//Show the time left until premium ends
        }
#endregion
    }

    public class TechTreeItemState : MonoBehaviour
    {
        //Note: The member below is only required because NGUI doesn't
        //give us access to the prefab so we cant restore the string to
        //its proper value out of edit mode
        private static string techPointsTierFormatString;

        public UILabel nameLabel;
        public UISprite cubeSprite;
        public UILabel buttonLabel;

        public UILabel premiumCountdown;

        public UILabel techPointsTierView;

        public UILabel playerLevelRequired;

        private TechTreeCubeButton _techTreeItem;

        public TechTreeCubeButton techTreeItem
        {
            get { return _techTreeItem; }
            set { _techTreeItem = value; }
        }

        void Awake()
        {
            if ((techPointsTierView != null) &&
                (techPointsTierFormatString == null))
            {
                //Read and store the prefab's original label text first,
                //so it can be combined with the tier later. Store it in a static.
                techPointsTierFormatString = techPointsTierView.text;
            }
        }

        void OnEnable()
        {
            // cubeSprite, nameLabel and techTreeItem must be set here. The other three labels are
            // optional and are skipped when the prefab lacks them.
            cubeSprite.spriteName = techTreeItem.cubeSpriteName;
            nameLabel.text = techTreeItem.cubeName;

            if (buttonLabel != null)
            {
                buttonLabel.text = techTreeItem.buttonLabelText;
            }

            if (techPointsTierView != null)
            {
                //The second part of the NGUI dodge is where we actually replace the string now
                techPointsTierView.text = techPointsTierFormatString + techTreeItem.techPointsTier;
            }

            if (playerLevelRequired != null)
            {
                playerLevelRequired.text = techTreeItem.playerLevelRequired.ToString();
            }
        }
    }
}
