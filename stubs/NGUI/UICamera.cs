/* Stand-in for NGUI's UICamera: the event system of the UI. Nothing is read from input devices;
   the selected object is kept, and changing it sends OnSelect(false) to the old object and
   OnSelect(true) to the new one. Notify sends an event message (OnClick, OnHover, OnPress,
   OnSubmit...) to an active object, which is how a host or test acts as the player. The main
   camera is the camera of the first enabled UICamera. */
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    static readonly List<UICamera> list = new List<UICamera>();
    static GameObject mSelected;

    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value)
            {
                return;
            }
            GameObject previous = mSelected;
            mSelected = value;
            if (previous != null)
            {
                Notify(previous, "OnSelect", false);
            }
            if (value != null && mSelected == value)
            {
                Notify(value, "OnSelect", true);
            }
        }
    }

    public static Camera mainCamera
    {
        get
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i] != null && list[i].enabled)
                {
                    Camera cam = list[i].GetComponent<Camera>();
                    if (cam != null)
                    {
                        return cam;
                    }
                }
            }
            return null;
        }
    }

    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (NGUITools.GetActive(go))
        {
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnEnable()
    {
        if (!list.Contains(this))
        {
            list.Add(this);
        }
    }

    void OnDisable()
    {
        list.Remove(this);
    }
}
