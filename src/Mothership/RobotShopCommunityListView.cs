/*
 * The list of community robots in the robot shop, with its filters, the "more" button and the
 * shop earnings. RobotShopCommunityPresenter binds it and subscribes to its choices: a robot
 * previewed or rented (by list index), a filter change, the next page and the claim of the
 * earnings. The presenter fills the list, the cost filter and the earnings. Each entry is a clone
 * of the item template whose buttons send RobotShopItemBroadcaster notifications here.
 */
using System;
using System.Collections.Generic;
using Svelto.IoC;
using Svelto.SignalChain;
using UnityEngine;

namespace Mothership
{
    public sealed class RobotShopCommunityListView : MonoBehaviour, IChainListener
    {
        public RobotShopFilterView sortFilter;
        public RobotShopFilterView movementFilter;
        public RobotShopFilterView weaponFilter;
        public RobotShopFilterView costFilter;
        public GameObject itemTemplate;
        public float itemSpacing = 150f;
        public GameObject showMoreButton;
        public UIButton earningButton;
        public UILabel firstEarningsLabel;
        public UILabel secondEarningsLabel;
        public GameObject collectedEarningsPopup;
        public UILabel[] collectedEarningsLabels = new UILabel[4];

        Action<uint> _onSelect = delegate { };
        Action<uint> _onRent = delegate { };
        Action<ItemFilterState> _onFilterChanged = delegate { };
        Action _onShowMore = delegate { };
        Action _onClaimEarnings;
        readonly ItemFilterState _filterState = new ItemFilterState();
        readonly List<GameObject> _entries = new List<GameObject>();

        [Inject]
        internal RobotShopCommunityPresenter Presenter { private get; set; }

        public event Action OnClaimCommunityShopEarningsEvent
        {
            add { _onClaimEarnings += value; }
            remove { _onClaimEarnings -= value; }
        }

        void Start()
        {
            itemTemplate.SetActive(false);
            sortFilter.ShowSortModes(index => { _filterState.SortMode = (ItemSortMode)index; _onFilterChanged(_filterState); });
            movementFilter.ShowMovementTypes(index => { _filterState.Movement = (MovementType)index; _onFilterChanged(_filterState); });
            weaponFilter.ShowWeaponTypes(index => { _filterState.Weapon = (WeaponType)index; _onFilterChanged(_filterState); });
            Presenter.BindCommunityListView(this);
        }

        internal void SetOnSelect(Action<uint> onSelect)
        {
            _onSelect = onSelect;
        }

        internal void SetOnRent(Action<uint> onRent)
        {
            _onRent = onRent;
        }

        internal void SetOnFilterChanged(Action<ItemFilterState> onFilterChanged)
        {
            _onFilterChanged = onFilterChanged;
        }

        internal void SetOnShowMore(Action onShowMore)
        {
            _onShowMore = onShowMore;
        }

        /// <summary>Fills the cost filter with the cost tiers.</summary>
        internal void ShowCostTiers(List<ValueSet> costTiers)
        {
            costFilter.ShowCostFilters(costTiers, index => { _filterState.Level = index; _onFilterChanged(_filterState); });
        }

        /// <summary>Shows the earnings waiting to be claimed; the claim button is enabled when there are any.</summary>
        internal void ShowEarnings(ClaimShopEarningsAnswer earnings)
        {
            firstEarningsLabel.text = earnings.tqu.ToString();
            secondEarningsLabel.text = earnings.tqv.ToString();
            earningButton.isEnabled = earnings.tqu > 0 || earnings.tqv > 0;
        }

        /// <summary>Rebuilds the list from the loaded robots; the "more" button shows while more pages may follow.</summary>
        internal void ShowItems(IList<CommunityItemModel> items, bool hasMore)
        {
            for (int i = 0; i < _entries.Count; i++)
            {
                Destroy(_entries[i]);
            }
            _entries.Clear();

            Vector3 position = itemTemplate.transform.localPosition;
            for (int i = 0; i < items.Count; i++)
            {
                GameObject entry = Instantiate(itemTemplate) as GameObject;
                entry.transform.parent = itemTemplate.transform.parent;
                entry.transform.localScale = Vector3.one;
                entry.transform.localPosition = position;
                entry.SetActive(true);
                entry.GetComponent<RobotShopCommunityItemView>().Bind(items[i], (uint)i, transform);
                _entries.Add(entry);
                position.y -= itemSpacing;
            }

            showMoreButton.SetActive(hasMore);
        }

        internal void ShowCollectedEarningsPopup(uint first, uint second, uint third, uint fourth)
        {
            collectedEarningsLabels[0].text = first.ToString();
            collectedEarningsLabels[1].text = second.ToString();
            collectedEarningsLabels[2].text = third.ToString();
            collectedEarningsLabels[3].text = fourth.ToString();
            collectedEarningsPopup.SetActive(true);
        }

        public void Listen(object message)
        {
            RobotShopItemBroadcaster.Notification notification = message as RobotShopItemBroadcaster.Notification;
            if (notification != null)
            {
                if (notification.messageType == RobotShopItemBroadcaster.MessageType.Rent)
                {
                    _onRent(notification.itemIndex);
                }
                else
                {
                    _onSelect(notification.itemIndex);
                }
            }
            else if (message is ButtonType)
            {
                switch ((ButtonType)message)
                {
                    case ButtonType.ShowMoreRobot:
                        _onShowMore();
                        break;
                    case ButtonType.ClaimCommunityShopEarnings:
                        if (_onClaimEarnings != null)
                        {
                            _onClaimEarnings();
                        }
                        break;
                    case ButtonType.RobotShopHideLockedBots:
                        _filterState.Locked = !_filterState.Locked;
                        _onFilterChanged(_filterState);
                        break;
                    case ButtonType.RobotShopClearFilter:
                        sortFilter.Reset();
                        movementFilter.Reset();
                        weaponFilter.Reset();
                        costFilter.Reset();
                        _filterState.SortMode = (ItemSortMode)0;
                        _filterState.Movement = (MovementType)0;
                        _filterState.Weapon = (WeaponType)0;
                        _filterState.Level = 0;
                        _filterState.Locked = false;
                        _onFilterChanged(_filterState);
                        break;
                    case ButtonType.Close:
                        collectedEarningsPopup.SetActive(false);
                        break;
                }
            }
        }
    }
}
