/*
 * Fills an NGUI popup list with one kind of shop filter (sort modes, movement types, weapon types
 * or price bands) and keeps the callback to run when the pick changes. Each Show method clears the
 * list, refills it and selects the first entry. OnChange turns the selected label back into its
 * list position and passes that position to the callback only when it differs from the last one
 * reported. GetValue returns that position and Reset sets it back to zero. Awake must have found
 * the popup before any Show method or Reset runs.
 */
using System;
using System.Collections.Generic;

namespace Mothership
{
    public sealed class RobotShopFilterView : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Last reported list position; only OnChange and Reset change it.
        /// </summary>
        uint _index;
        UIPopupList _popup;
        Action<uint> _action;

        void Awake()
        {
            _popup = GetComponent<UIPopupList>();

            if (_popup != null)
            {
                EventDelegate.Add(_popup.onChange, this.OnChange);
            }
        }

        internal void ShowSortModes(Action<uint> a)
        {
            _action = a;
            _popup.items.Clear();

            foreach (ItemSortMode m in System.Enum.GetValues(typeof(ItemSortMode)))
            {
                if (m == ItemSortMode.ADDED)
                    _popup.items.Add(StringResolver.ResolveString(85275025));
                else
                    _popup.items.Add(m.ToString());
            }

            _popup.value = _popup.items[0];
        }

        internal void ShowMovementTypes(Action<uint> a)
        {
            _action = a;
            _popup.items.Clear();
            // A resolved entry goes first, so position 0 is that entry and the enum values start
            // at position 1; the weapon and cost lists follow the same layout.
            _popup.items.Add(StringResolver.ResolveString(85275014));

            foreach (MovementType m in System.Enum.GetValues(typeof(MovementType)))
            {
                if (m == MovementType.WHEEL)
                    _popup.items.Add(StringResolver.ResolveString(85275050));
                else
                    _popup.items.Add(m.ToString());
            }

            _popup.value = _popup.items[0];
        }

        internal void ShowWeaponTypes(Action<uint> a)
        {
            _action = a;
            _popup.items.Clear();
            _popup.items.Add(StringResolver.ResolveString(85274718));

            foreach (WeaponType m in System.Enum.GetValues(typeof(WeaponType)))
            {
                _popup.items.Add(m.ToString());
            }

            _popup.value = _popup.items[0];
        }

        internal void ShowCostFilters(List<ValueSet> u, Action<uint> a)
        {
            _action = a;
            _popup.items.Clear();
            _popup.items.Add(StringResolver.ResolveString(85274700));
            var pre = StringResolver.ResolveString(85319076);
            
            // Each band label joins the previous bound to this one, so position i maps to u[i-1].
            // For values 500 and 2000000 the labels are pre, separator, "500", then "500",
            // separator, "2" plus the suffix used for millions.
            for (int i = 0; i < u.Count; i++)
            {
                var item = u[i];

                string next;

                if (item.Value1 >= 1000000)
                {
                    next = (item.Value1 / 1000000).ToString();
                    next += StringResolver.ResolveString(85274739);
                }
                else if (item.Value1 >= 1000)
                {
                    next = (item.Value1 / 1000).ToString();
                    next += StringResolver.ResolveString(85274731);
                }
                else
                {
                    next = item.Value1.ToString();
                }

                _popup.items.Add( pre + StringResolver.ResolveString(85274723) + next);
                
                pre = next;
            }

            _popup.value = _popup.items[0];
        }

        public void OnChange()
        {
            uint i = (uint)_popup.items.IndexOf(_popup.value);
            if (i != _index && _action != null)
            {
                _index = i;
                _action(i);
            }
        }

        public uint GetValue()
        {
            return _index;
        }

        public void Reset()
        {
            // Because _index is zeroed first, a change event raised by selecting the first entry
            // finds no difference and calls no action.
            _index = 0;
            _popup.value = _popup.items[0];
        }
    }
}
