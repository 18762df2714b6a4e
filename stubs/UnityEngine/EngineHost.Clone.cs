/* Part of the engine stand-in: Instantiate. A GameObject (or a component's GameObject) is copied
   with its children and components; scripts get their serialized fields (public or
   [SerializeField]) copied, engine components all their state (an Animation its clips, each with a
   state of its own), and references to objects inside the copied hierarchy point at the copies.
   Other objects (materials, meshes) are copied field by field. */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldSpace)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceRoot = original as GameObject;
            Component sourceComponent = original as Component;
            if (sourceRoot == null && sourceComponent == null)
            {
                Object copy = original.CloneObject();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            if (sourceRoot == null)
            {
                sourceRoot = sourceComponent.gameObject;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root;
            cloning++;
            try
            {
                root = CopyTree(sourceRoot, map);
                root.name = sourceRoot.name + "(Clone)";
                if (parent != null)
                {
                    root.transform.SetParent(parent, worldSpace);
                }
                if (position.HasValue)
                {
                    root.transform.position = position.Value;
                }
                if (rotation.HasValue)
                {
                    root.transform.rotation = rotation.Value;
                }
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    Component from = pair.Key as Component;
                    if (from != null && !(from is Transform))
                    {
                        CopyComponentState(from, (Component)pair.Value, map);
                    }
                }
            }
            finally
            {
                cloning--;
            }
            SyncTree(root);
            return sourceComponent != null ? map[sourceComponent] : root;
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.isStatic = source.isStatic;
            if (!source.activeSelf)
            {
                copy.SetActive(false);
            }
            copy.transform.CopyLocalFrom(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component component = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.AttachComponent(component);
                map[c] = component;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void CopyComponentState(Component from, Component to, Dictionary<Object, Object> map)
        {
            Behaviour behaviour = from as Behaviour;
            if (behaviour != null)
            {
                ((Behaviour)to).SetEnabledQuietly(behaviour.enabled);
            }
            Animation animation = from as Animation;
            if (animation != null)
            {
                foreach (AnimationState state in animation)
                {
                    ((Animation)to).AddClip(state.clip, state.name);
                }
            }
            for (Type type = from.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                bool engineType = type.Namespace != null && type.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);
                foreach (FieldInfo field in type.GetFields(FieldFlags))
                {
                    if (field.IsInitOnly || field.IsLiteral)
                    {
                        continue;
                    }
                    object value = field.GetValue(from);
                    if (engineType)
                    {
                        Object reference = value as Object;
                        Object mapped;
                        if (reference != null && map.TryGetValue(reference, out mapped))
                        {
                            value = mapped;
                        }
                        field.SetValue(to, value);
                    }
                    else if (IsSerializedField(field))
                    {
                        field.SetValue(to, CopyValue(value, map, 0));
                    }
                }
            }
        }

        static bool IsSerializedField(FieldInfo field)
        {
            if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsInitOnly || field.IsStatic)
            {
                return false;
            }
            if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
            {
                return false;
            }
            return IsSerializableType(field.FieldType);
        }

        static bool IsSerializableType(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(type.GetGenericArguments()[0]);
            }
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract || type.IsGenericType)
            {
                return false;
            }
            if (type.IsValueType && type.Namespace == "UnityEngine")
            {
                return true;
            }
            return type.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            Object reference = value as Object;
            if (reference != null)
            {
                Object mapped;
                return map.TryGetValue(reference, out mapped) ? mapped : reference;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || depth > 7)
            {
                return value;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute), false))
            {
                return value;
            }
            object clone = RuntimeHelpers.GetUninitializedObject(type);
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(FieldFlags))
                {
                    if (field.IsStatic || field.IsLiteral)
                    {
                        continue;
                    }
                    object fieldValue = field.GetValue(value);
                    field.SetValue(clone, IsSerializedField(field) ? CopyValue(fieldValue, map, depth + 1) : fieldValue);
                }
            }
            return clone;
        }
    }
}
