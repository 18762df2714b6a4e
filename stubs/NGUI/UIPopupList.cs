/* Stand-in for NGUI's UIPopupList: keeps its list of items and the selected one, and runs its
   onChange delegates each time an item is selected, the one already selected too, as NGUI does.
   The list itself is never drawn. */
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
    /// <summary>
    /// The popup list whose onChange delegates are running.
    /// </summary>
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] string mSelectedItem;

    public string value
    {
        get { return mSelectedItem; }
        set
        {
            mSelectedItem = value;
            if (mSelectedItem != null && current == null)
            {
                EventDelegate.Execute(onChange, this, ref current);
            }
        }
    }
}
