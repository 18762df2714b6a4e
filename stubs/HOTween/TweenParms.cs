/*
 * Stand-in for HOTween's TweenParms: the properties or fields to tween with their end values, the
 * ease, and an optional completion message sent by name to a GameObject's scripts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
    public sealed class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> properties = new List<KeyValuePair<string, object>>();
        internal EaseType easeType = EaseType.EaseOutSine;
        internal GameObject onCompleteTarget;
        internal string onCompleteMethod;
        internal object onCompleteValue;

        public TweenParms Prop(string propertyName, object endValue)
        {
            properties.Add(new KeyValuePair<string, object>(propertyName, endValue));
            return this;
        }

        public TweenParms Ease(EaseType ease)
        {
            easeType = ease;
            return this;
        }

        public TweenParms OnComplete(GameObject sendMessageTarget, string methodName, object value)
        {
            onCompleteTarget = sendMessageTarget;
            onCompleteMethod = methodName;
            onCompleteValue = value;
            return this;
        }
    }
}
