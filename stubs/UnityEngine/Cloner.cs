// Stand-in for Unity's Object.Instantiate copying: copies a GameObject tree with its components, copying the fields
// Unity would serialize (public and [SerializeField] ones) and re-pointing references inside the copied tree at the
// copies, then wakes the copy as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Vector3? position)
        {
            if (ReferenceEquals(original, null) || original.isDestroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            Component component = original as Component;
            if (component != null)
            {
                go = component.gameObject;
            }
            if (go == null)
            {
                // Unity can also instantiate other assets, such as ScriptableObjects or materials,
                // but this stub copies only GameObjects and components and throws on anything
                // else.
                throw new ArgumentException("The stand-in copies only GameObjects and components: " + original);
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            Engine.Suspend();
            try
            {
                root = CopyTree(go, null, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component)
                    {
                        CopyFields(pair.Key, pair.Value, map);
                    }
                }
            }
            finally
            {
                Engine.Unsuspend();
            }
            root.name = go.name + "(Clone)";
            if (position.HasValue)
            {
                root.transform.localPosition = position.Value;
            }
            Engine.Refresh(root);
            return component != null ? map[component] : root;
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            copy.tag = source.tag;
            if (!source.activeSelf)
            {
                copy.SetActive(false);
            }
            if (parent != null)
            {
                Engine.RemoveRoot(copy);
                copy.transform.SetParent(parent, false);
            }
            foreach (Component c in source.components)
            {
                if (c.isDestroyed)
                {
                    continue;
                }
                map[c] = c is Transform ? copy.transform : copy.AddComponentRaw(c.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        #region Fields

        private static object MemberwiseCopy(object source)
        {
            MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            return clone.Invoke(source, null);
        }

        // Copies the serialized fields of a component or a [Serializable] object (its class and every base class, up to
        // Component for a component).
        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public |
                                                    BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f))
                    {
                        continue;
                    }
                    object value;
                    if (TryCopyValue(f.GetValue(source), f.FieldType, map, out value))
                    {
                        f.SetValue(target, value);
                    }
                }
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        // Copies a field value by Unity's rules; false for values Unity does not serialize (the field keeps the value
        // the fresh component gave it).
        private static bool TryCopyValue(object value, Type declared, Dictionary<Object, Object> map, out object copy)
        {
            copy = null;
            if (typeof(Object).IsAssignableFrom(declared))
            {
                Object o = value as Object;
                Object mapped;
                copy = o != null && map.TryGetValue(o, out mapped) ? mapped : value;
                return true;
            }
            if (declared.IsPrimitive || declared.IsEnum || declared == typeof(string) ||
                (declared.IsValueType && (declared.Namespace == "UnityEngine" || IsSerializableRecord(declared))))
            {
                copy = value; // structs (Vector3, Color, Bounds ...) are copied by value
                return true;
            }
            if (typeof(UnityEventBase).IsAssignableFrom(declared))
            {
                UnityEventBase e = value as UnityEventBase;
                copy = e == null ? null : e.CopyFor(map);
                return true;
            }
            if (declared.IsArray)
            {
                Type element = declared.GetElementType();
                if (declared.GetArrayRank() != 1 || !IsSerializableElement(element))
                {
                    return false;
                }
                Array source = value as Array;
                if (source == null)
                {
                    copy = Array.CreateInstance(element, 0);
                    return true;
                }
                Array target = Array.CreateInstance(element, source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    object item;
                    TryCopyValue(source.GetValue(i), element, map, out item);
                    target.SetValue(item, i);
                }
                copy = target;
                return true;
            }
            if (declared.IsGenericType && declared.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = declared.GetGenericArguments()[0];
                if (!IsSerializableElement(element))
                {
                    return false;
                }
                IList target = (IList)Activator.CreateInstance(declared);
                IList source = value as IList;
                if (source != null)
                {
                    foreach (object v in source)
                    {
                        object item;
                        TryCopyValue(v, element, map, out item);
                        target.Add(item);
                    }
                }
                copy = target;
                return true;
            }
            if (IsSerializableRecord(declared))
            {
                if (value == null)
                {
                    value = NewInstance(declared);
                }
                // The copy keeps the value's runtime type and all of that type's fields, unlike
                // Unity, which without SerializeReference rebuilds the field as its declared type
                // and drops the fields of a derived class.
                copy = NewInstance(value.GetType());
                CopyFields(value, copy, map);
                return true;
            }
            return false;
        }

        private static bool IsSerializableElement(Type element)
        {
            return typeof(Object).IsAssignableFrom(element) || element.IsPrimitive || element.IsEnum ||
                   element == typeof(string) || IsSerializableRecord(element);
        }

        private static bool IsSerializableRecord(Type t)
        {
            return !t.IsAbstract && !t.IsInterface && !typeof(Object).IsAssignableFrom(t) &&
                   !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) &&
                   !(t.IsGenericType && !t.IsValueType) && t.Namespace != "System" &&
                   (t.Namespace == null || !t.Namespace.StartsWith("System.", StringComparison.Ordinal));
        }

        private static object NewInstance(Type t)
        {
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        #endregion

        // Re-points a listener at the copy of its target when the target is inside the copied tree; a closure
        // (compiler-made class) is copied field by field with the same rule.
        internal static Delegate CopyDelegate(Delegate d, Dictionary<Object, Object> map)
        {
            if (d == null || d.Target == null)
            {
                return d;
            }
            object target = d.Target;
            Object o = target as Object;
            Object mapped;
            if (o != null)
            {
                if (!map.TryGetValue(o, out mapped))
                {
                    return d;
                }
                return Delegate.CreateDelegate(d.GetType(), mapped, d.Method);
            }
            if (!target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false))
            {
                return d;
            }
            object closure = MemberwiseCopy(target);
            bool changed = false;
            foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public |
                                                               BindingFlags.NonPublic))
            {
                Object field = f.GetValue(target) as Object;
                if (field != null && map.TryGetValue(field, out mapped))
                {
                    f.SetValue(closure, mapped);
                    changed = true;
                }
            }
            return changed ? Delegate.CreateDelegate(d.GetType(), closure, d.Method) : d;
        }
    }
}
