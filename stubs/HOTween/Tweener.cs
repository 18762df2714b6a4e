/*
 * Stand-in for HOTween's Tweener: moves named properties or fields of a target from the values
 * they hold when the tween first runs to the given end values, by reflection, along the ease
 * curve. Float, Vector3 and Color values are tweened; an unknown name is logged and skipped. On
 * completion the optional message is sent by name to the scripts on the given GameObject.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
    public sealed class Tweener : ABSTweenComponent
    {
        private sealed class TweenedMember
        {
            public PropertyInfo property;
            public FieldInfo field;
            public Type type;
            public object startValue;
            public object endValue;
        }

        private const BindingFlags MemberFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private readonly object _target;
        private readonly float _duration;
        private readonly EaseType _ease;
        private readonly List<TweenedMember> _members = new List<TweenedMember>();
        private readonly GameObject _onCompleteTarget;
        private readonly string _onCompleteMethod;
        private readonly object _onCompleteValue;
        private bool _started;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            _target = target;
            _duration = duration < 0.0f ? 0.0f : duration;
            _ease = parms.easeType;
            _onCompleteTarget = parms.onCompleteTarget;
            _onCompleteMethod = parms.onCompleteMethod;
            _onCompleteValue = parms.onCompleteValue;
            foreach (KeyValuePair<string, object> property in parms.properties)
            {
                TweenedMember member = FindMember(target, property.Key);
                if (member == null)
                {
                    Debug.LogWarning("HOTween: " + (target == null ? "null" : target.GetType().Name) + " has no property or field " + property.Key + " to tween");
                    continue;
                }
                member.endValue = ConvertValue(property.Value, member.type);
                if (member.endValue == null)
                {
                    Debug.LogWarning("HOTween: cannot tween " + property.Key + " of type " + member.type.Name);
                    continue;
                }
                _members.Add(member);
            }
        }

        public override float duration
        {
            get { return _duration; }
        }

        internal override void ApplyTime(float time)
        {
            if (IsTargetDestroyed())
            {
                // A tween whose target is gone stops; inside a sequence it is just skipped.
                if (!inSequence)
                {
                    Kill();
                }
                return;
            }
            if (!_started)
            {
                _started = true;
                foreach (TweenedMember member in _members)
                {
                    member.startValue = member.property != null ? member.property.GetValue(_target, null) : member.field.GetValue(_target);
                }
            }
            float t = _duration <= 0.0f ? 1.0f : Math.Min(1.0f, Math.Max(0.0f, time / _duration));
            float factor = Evaluate(_ease, t);
            foreach (TweenedMember member in _members)
            {
                object value = Interpolate(member.startValue, member.endValue, factor);
                if (member.property != null)
                {
                    member.property.SetValue(_target, value, null);
                }
                else
                {
                    member.field.SetValue(_target, value);
                }
            }
        }

        internal override void FireUpdate()
        {
        }

        internal override void FireComplete()
        {
            if (_onCompleteTarget == null || string.IsNullOrEmpty(_onCompleteMethod))
            {
                return;
            }
            foreach (MonoBehaviour behaviour in _onCompleteTarget.GetComponents<MonoBehaviour>())
            {
                MethodInfo withValue = null;
                MethodInfo withoutValue = null;
                foreach (MethodInfo method in behaviour.GetType().GetMethods(MemberFlags))
                {
                    if (method.Name != _onCompleteMethod)
                    {
                        continue;
                    }
                    ParameterInfo[] parameters = method.GetParameters();
                    if (parameters.Length == 1 && (_onCompleteValue == null || parameters[0].ParameterType.IsInstanceOfType(_onCompleteValue)))
                    {
                        withValue = method;
                    }
                    else if (parameters.Length == 0)
                    {
                        withoutValue = method;
                    }
                }
                if (withValue != null)
                {
                    withValue.Invoke(behaviour, new object[] { _onCompleteValue });
                }
                else if (withoutValue != null)
                {
                    withoutValue.Invoke(behaviour, null);
                }
            }
        }

        private bool IsTargetDestroyed()
        {
            if (_target == null)
            {
                return true;
            }
            UnityEngine.Object engineObject = _target as UnityEngine.Object;
            return !ReferenceEquals(engineObject, null) && engineObject == null;
        }

        private static TweenedMember FindMember(object target, string name)
        {
            if (target == null || string.IsNullOrEmpty(name))
            {
                return null;
            }
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                PropertyInfo property = type.GetProperty(name, MemberFlags | BindingFlags.DeclaredOnly);
                if (property != null && property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    TweenedMember member = new TweenedMember();
                    member.property = property;
                    member.type = property.PropertyType;
                    return member;
                }
                FieldInfo field = type.GetField(name, MemberFlags | BindingFlags.DeclaredOnly);
                if (field != null && !field.IsInitOnly)
                {
                    TweenedMember member = new TweenedMember();
                    member.field = field;
                    member.type = field.FieldType;
                    return member;
                }
            }
            return null;
        }

        private static object ConvertValue(object value, Type type)
        {
            if (value == null)
            {
                return null;
            }
            if (type == typeof(float))
            {
                return value is IConvertible ? (object)Convert.ToSingle(value) : null;
            }
            if (type == typeof(Vector3) && value is Vector3)
            {
                return value;
            }
            if (type == typeof(Color) && value is Color)
            {
                return value;
            }
            return null;
        }

        private static object Interpolate(object start, object end, float factor)
        {
            if (end is float)
            {
                float a = (float)start;
                float b = (float)end;
                return a + (b - a) * factor;
            }
            if (end is Vector3)
            {
                Vector3 a = (Vector3)start;
                Vector3 b = (Vector3)end;
                return new Vector3(a.x + (b.x - a.x) * factor, a.y + (b.y - a.y) * factor, a.z + (b.z - a.z) * factor);
            }
            Color from = (Color)start;
            Color to = (Color)end;
            return new Color(from.r + (to.r - from.r) * factor, from.g + (to.g - from.g) * factor, from.b + (to.b - from.b) * factor, from.a + (to.a - from.a) * factor);
        }

        private static float Evaluate(EaseType ease, float t)
        {
            switch (ease)
            {
                case EaseType.EaseInSine:
                    return 1.0f - (float)Math.Cos(t * Math.PI / 2.0);
                case EaseType.EaseOutSine:
                    return (float)Math.Sin(t * Math.PI / 2.0);
                case EaseType.EaseInOutSine:
                    return 0.5f * (1.0f - (float)Math.Cos(t * Math.PI));
                case EaseType.EaseInCubic:
                    return t * t * t;
                case EaseType.EaseOutCubic:
                    float u = t - 1.0f;
                    return u * u * u + 1.0f;
                case EaseType.EaseInOutCubic:
                    if (t < 0.5f)
                    {
                        return 4.0f * t * t * t;
                    }
                    float v = 2.0f * t - 2.0f;
                    return 0.5f * v * v * v + 1.0f;
                default:
                    return t;
            }
        }
    }
}
