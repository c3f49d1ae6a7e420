// Stand-in for the engine's Instantiate: clones a hierarchy and its components' serialized fields, remapping references into the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_FieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_SerializableCache = new Dictionary<Type, bool>();

        sealed class Context
        {
            internal readonly Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, bool hasPose, Vector3 position, Quaternion rotation)
        {
            if ((object)original == null || original.m_Destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject;
            if ((object)sourceGo == null && original is Component)
                sourceGo = ((Component)original).m_GameObject;
            if ((object)sourceGo == null)
                return CloneObject(original);

            Context ctx = new Context();
            EngineCore.BeginDefer();
            try
            {
                List<MonoBehaviour> created = new List<MonoBehaviour>();
                GameObject root = CloneStructure(sourceGo, null, ctx, created);
                root.m_Name = sourceGo.m_Name + "(Clone)";
                Transform src = sourceGo.m_Transform;
                if (!hasPose && ((object)parent == null || worldPositionStays))
                {
                    root.m_Transform.m_LocalPosition = src.position;
                    root.m_Transform.m_LocalRotation = src.rotation;
                }
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(ctx.map))
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                        CopyFields(pair.Key, pair.Value, pair.Key.GetType(), ctx);
                }
                if ((object)parent != null)
                    root.m_Transform.SetParent(parent, worldPositionStays);
                if (hasPose)
                {
                    root.m_Transform.position = position;
                    root.m_Transform.rotation = rotation;
                }
                foreach (MonoBehaviour mb in created)
                    EngineCore.Defer(mb);
            }
            finally
            {
                EngineCore.EndDefer();
            }
            return (Object)ctx.map[original];
        }

        static GameObject CloneStructure(GameObject source, Transform parentClone, Context ctx, List<MonoBehaviour> created)
        {
            GameObject clone = new GameObject(source.m_Name, source.m_Transform is RectTransform);
            clone.m_ActiveSelf = source.m_ActiveSelf;
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.m_Transform.CopyLocalFrom(source.m_Transform);
            ctx.map[source] = clone;
            ctx.map[source.m_Transform] = clone.m_Transform;
            if ((object)parentClone != null)
            {
                clone.m_Transform.m_Parent = parentClone;
                parentClone.m_Children.Add(clone.m_Transform);
            }
            for (int i = 1; i < source.m_Components.Count; i++)
            {
                Component sourceComponent = source.m_Components[i];
                Component component = EngineCore.CreateComponentInstance(sourceComponent.GetType());
                Behaviour sourceBehaviour = sourceComponent as Behaviour;
                if ((object)sourceBehaviour != null)
                    ((Behaviour)component).m_Enabled = sourceBehaviour.m_Enabled;
                clone.AttachComponent(component);
                ctx.map[sourceComponent] = component;
                MonoBehaviour mb = component as MonoBehaviour;
                if ((object)mb != null)
                {
                    EngineCore.RegisterBehaviourWithoutSync(mb);
                    created.Add(mb);
                }
            }
            foreach (Transform child in source.m_Transform.m_Children)
                CloneStructure(child.m_GameObject, clone.m_Transform, ctx, created);
            return clone;
        }

        static Object CloneObject(Object original)
        {
            Type type = original.GetType();
            Context ctx = new Context();
            Object clone;
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null)
            {
                clone = (Object)ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            else
            {
                clone = (Object)RuntimeHelpers.GetUninitializedObject(type);
                clone.m_InstanceID = Object.NewInstanceID();
                if (clone is ScriptableObject)
                    EngineCore.RegisterScriptableObject((ScriptableObject)clone);
            }
            ctx.map[original] = clone;
            CopyFields(original, clone, type, ctx);
            clone.m_Name = original.name + "(Clone)";
            ScriptableObject so = clone as ScriptableObject;
            if ((object)so != null)
                EngineCore.StartScriptableObject(so);
            return clone;
        }

        // ---------------------------------------------------------------- fields

        static bool IsCoreType(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject);
        }

        static FieldInfo[] FieldsToCopy(Type type)
        {
            FieldInfo[] fields;
            if (s_FieldCache.TryGetValue(type, out fields))
                return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && !IsCoreType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (ShouldCopy(f))
                        list.Add(f);
                }
            }
            fields = list.ToArray();
            s_FieldCache[type] = fields;
            return fields;
        }

        /// <summary>Engine stand-in types keep all their state; the game's types copy what Unity serializes:
        /// public or [SerializeField] fields of serializable types, not readonly, not [NonSerialized].</summary>
        static bool ShouldCopy(FieldInfo f)
        {
            if (f.IsLiteral)
                return false;
            if (f.DeclaringType.Assembly == s_EngineAssembly)
                return true;
            return IsUnitySerializedField(f);
        }

        /// <summary>Unity's rule for a serialized field.</summary>
        internal static bool IsUnitySerializedField(FieldInfo f)
        {
            if (f.IsLiteral || f.IsStatic || f.IsInitOnly || f.IsNotSerialized)
                return false;
            bool serializeReference = f.IsDefined(typeof(SerializeReference), true);
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true) && !serializeReference)
                return false;
            if (serializeReference)
                return !f.FieldType.IsValueType;
            return IsSerializableType(f.FieldType, 0);
        }

        static bool IsSerializableType(Type t, int depth)
        {
            bool result;
            if (depth == 0 && s_SerializableCache.TryGetValue(t, out result))
                return result;
            result = ComputeSerializable(t, depth);
            if (depth == 0)
                s_SerializableCache[t] = result;
            return result;
        }

        static bool ComputeSerializable(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
                return true;
            if (typeof(Object).IsAssignableFrom(t))
                return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer || t == typeof(object))
                return false;
            if (depth > 0 && (t.IsArray || IsList(t)))
                return false;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), depth + 1);
            if (IsList(t))
                return IsSerializableType(t.GetGenericArguments()[0], depth + 1);
            if (t.Assembly == s_EngineAssembly)
                return true;
            if (t.Namespace != null && t.Namespace.StartsWith("System"))
                return false;
            if (t.IsAbstract)
                return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        static void CopyFields(object source, object target, Type type, Context ctx)
        {
            foreach (FieldInfo f in FieldsToCopy(type))
            {
                object value = f.GetValue(source);
                f.SetValue(target, CopyValue(value, ctx, 0));
            }
        }

        static object CopyValue(object value, Context ctx, int depth)
        {
            // A null field stays null in the clone here; Unity's serializer gives a null field of
            // a [Serializable] class type that is not [SerializeReference] a new instance.
            if (value == null)
                return null;
            Object unityObject = value as Object;
            if ((object)unityObject != null)
            {
                object mapped;
                return ctx.map.TryGetValue(unityObject, out mapped) ? mapped : unityObject;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal)
                return value;
            Delegate del = value as Delegate;
            if (del != null)
                return RemapDelegate(del, ctx);
            // Past a depth of 16 the value is shared with the original rather than copied; Unity
            // stops serializing nested [Serializable] classes at a depth limit of 10, so past that
            // limit a field is not copied at all.
            if (depth > 16)
                return value;
            if (type.IsValueType)
            {
                if (!HasReferenceFields(type))
                    return value;
                object boxed = RuntimeHelpers.GetObjectValue(value);
                object copy = CloneBoxed(boxed);
                CopyAllOrSerializedFields(boxed, copy, type, ctx, depth + 1);
                return copy;
            }
            object existing;
            // An array, list or [Serializable] object reached twice maps to one copy here, so
            // fields that shared it in the original still share it in the clone; Unity's
            // serializer copies such a value once per field, giving each field its own instance
            // unless it is marked [SerializeReference].
            if (ctx.map.TryGetValue(value, out existing))
                return existing;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                ctx.map[value] = copy;
                if (array.Rank == 1 && NeedsDeepCopy(type.GetElementType()))
                {
                    for (int i = 0; i < array.Length; i++)
                        copy.SetValue(CopyValue(array.GetValue(i), ctx, depth + 1), i);
                }
                return copy;
            }
            if (IsList(type))
            {
                IList list = (IList)value;
                IList copy = (IList)Activator.CreateInstance(type, list.Count);
                ctx.map[value] = copy;
                foreach (object item in list)
                    copy.Add(CopyValue(item, ctx, depth + 1));
                return copy;
            }
            if (type.Namespace != null && type.Namespace.StartsWith("System"))
                return value;
            if (type.Assembly != s_EngineAssembly && !type.IsDefined(typeof(SerializableAttribute), false))
                return value;
            object clone = NewInstance(type);
            ctx.map[value] = clone;
            CopyAllOrSerializedFields(value, clone, type, ctx, depth + 1);
            return clone;
        }

        static void CopyAllOrSerializedFields(object source, object target, Type type, Context ctx, int depth)
        {
            foreach (FieldInfo f in FieldsToCopy(type))
                f.SetValue(target, CopyValue(f.GetValue(source), ctx, depth));
        }

        static object CloneBoxed(object boxed)
        {
            MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            return memberwise.Invoke(boxed, null);
        }

        static bool NeedsDeepCopy(Type elementType)
        {
            if (elementType.IsPrimitive || elementType.IsEnum || elementType == typeof(string))
                return false;
            if (elementType.IsValueType)
                return HasReferenceFields(elementType);
            return true;
        }

        static readonly Dictionary<Type, bool> s_RefFieldCache = new Dictionary<Type, bool>();

        static bool HasReferenceFields(Type valueType)
        {
            bool result;
            if (s_RefFieldCache.TryGetValue(valueType, out result))
                return result;
            s_RefFieldCache[valueType] = false;
            result = false;
            foreach (FieldInfo f in valueType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type ft = f.FieldType;
                if (!ft.IsValueType || (!ft.IsPrimitive && !ft.IsEnum && ft != valueType && HasReferenceFields(ft)))
                {
                    result = true;
                    break;
                }
            }
            if (result)
            {
                // only worth a deep copy when the struct is one the copy rules look into
                result = valueType.Assembly != typeof(object).Assembly;
            }
            s_RefFieldCache[valueType] = result;
            return result;
        }

        static object NewInstance(Type type)
        {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null)
            {
                try
                {
                    return ctor.Invoke(null);
                }
                catch (TargetInvocationException)
                {
                }
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        static Delegate RemapDelegate(Delegate del, Context ctx)
        {
            Delegate[] parts = del.GetInvocationList();
            bool changed = false;
            for (int i = 0; i < parts.Length; i++)
            {
                object target = parts[i].Target;
                object mapped;
                if (target != null && ctx.map.TryGetValue(target, out mapped) && !parts[i].Method.IsStatic)
                {
                    parts[i] = Delegate.CreateDelegate(parts[i].GetType(), mapped, parts[i].Method, false) ?? parts[i];
                    changed = true;
                }
            }
            return changed ? Delegate.Combine(parts) : del;
        }
    }
}
