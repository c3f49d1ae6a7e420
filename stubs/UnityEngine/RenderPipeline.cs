// Stand-in for UnityEngine.Rendering: volumes, volume profiles/components/parameters, pipeline assets and render enums (state only); LookDev is named only in a using directive.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum LightShadowResolution
    {
        FromQualitySettings = -1,
        Low = 0,
        Medium = 1,
        High = 2,
        VeryHigh = 3
    }

    /// <summary>
    /// This class declares no CreatePipeline, unlike Unity, where a subclass must build the render
    /// pipeline that draws the scene.
    /// </summary>
    public abstract class RenderPipelineAsset : ScriptableObject
    {
    }

    /// <summary>128 flags, a value type like Unity's.</summary>
    [Serializable]
    public struct BitArray128
    {
        public ulong data1;
        public ulong data2;

        public bool this[uint index]
        {
            get { return index < 64 ? (data1 & (1UL << (int)index)) != 0 : (data2 & (1UL << (int)(index - 64))) != 0; }
            set
            {
                if (index < 64)
                {
                    data1 = value ? data1 | (1UL << (int)index) : data1 & ~(1UL << (int)index);
                }
                else
                {
                    data2 = value ? data2 | (1UL << (int)(index - 64)) : data2 & ~(1UL << (int)(index - 64));
                }
            }
        }
    }

    public abstract class VolumeParameter
    {
        public bool overrideState;

        internal VolumeParameter Clone()
        {
            return (VolumeParameter)MemberwiseClone();
        }
    }

    [Serializable]
    public class VolumeParameter<T> : VolumeParameter
    {
        protected T m_Value;

        public VolumeParameter()
        {
        }

        public VolumeParameter(T value, bool overrideState = false)
        {
            m_Value = value;
            this.overrideState = overrideState;
        }

        public virtual T value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }
    }

    [Serializable]
    public class IntParameter : VolumeParameter<int>
    {
        public IntParameter(int value, bool overrideState = false) : base(value, overrideState) { }
    }

    [Serializable]
    public class FloatParameter : VolumeParameter<float>
    {
        public FloatParameter(float value, bool overrideState = false) : base(value, overrideState) { }
    }

    [Serializable]
    public class ClampedFloatParameter : FloatParameter
    {
        public float min;
        public float max;

        public ClampedFloatParameter(float value, float min, float max, bool overrideState = false) : base(value, overrideState)
        {
            this.min = min;
            this.max = max;
        }

        public override float value
        {
            get { return m_Value; }
            set { m_Value = Math.Clamp(value, min, max); }
        }
    }

    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;

        /// <summary>Every VolumeParameter field of the component, as Unity collects them.</summary>
        public IReadOnlyList<VolumeParameter> parameters
        {
            get
            {
                List<VolumeParameter> list = new List<VolumeParameter>();
                foreach (System.Reflection.FieldInfo f in GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                {
                    if (typeof(VolumeParameter).IsAssignableFrom(f.FieldType) && f.GetValue(this) is VolumeParameter p)
                    {
                        list.Add(p);
                    }
                }
                return list;
            }
        }

        /// <summary>A new component of the same type with copies of every field and parameter.</summary>
        internal VolumeComponent Copy()
        {
            VolumeComponent copy = (VolumeComponent)ScriptableObject.CreateInstance(GetType());
            copy.name = name;
            for (Type t = GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(this);
                    f.SetValue(copy, value is VolumeParameter p ? p.Clone() : value);
                }
            }
            return copy;
        }

        public void SetAllOverridesTo(bool state)
        {
            foreach (VolumeParameter p in parameters)
            {
                p.overrideState = state;
            }
        }
    }

    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();
        public bool isDirty;

        public VolumeComponent Add(Type type, bool overrides = false)
        {
            if (Has(type))
            {
                throw new InvalidOperationException("Component already exists in the volume");
            }
            VolumeComponent component = (VolumeComponent)ScriptableObject.CreateInstance(type);
            component.SetAllOverridesTo(overrides);
            components.Add(component);
            isDirty = true;
            return component;
        }

        public bool Has(Type type)
        {
            foreach (VolumeComponent c in components)
            {
                if (c != null && c.GetType() == type)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The component of exactly type T; false and null when the profile has none.</summary>
        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            foreach (VolumeComponent c in components)
            {
                if (c != null && c.GetType() == typeof(T))
                {
                    component = (T)c;
                    return true;
                }
            }
            component = null;
            return false;
        }

        internal VolumeProfile Copy()
        {
            VolumeProfile copy = ScriptableObject.CreateInstance<VolumeProfile>();
            copy.name = name + " (Instance)";
            foreach (VolumeComponent c in components)
            {
                copy.components.Add(c != null ? c.Copy() : null);
            }
            return copy;
        }
    }

    /// <summary>
    /// This class holds a profile only. Nothing blends it into camera settings by weight, priority
    /// or isGlobal, as Unity's VolumeManager does.
    /// </summary>
    public class Volume : MonoBehaviour
    {
        private VolumeProfile instancedProfile;

        public VolumeProfile sharedProfile;

        /// <summary>First read gives this volume its own copy of the shared profile, as in Unity.</summary>
        public VolumeProfile profile
        {
            get
            {
                if (instancedProfile == null)
                {
                    instancedProfile = sharedProfile != null ? sharedProfile.Copy() : ScriptableObject.CreateInstance<VolumeProfile>();
                }
                return instancedProfile;
            }
            set { instancedProfile = value; }
        }
    }
}

namespace UnityEngine.Rendering.LookDev
{
    internal static class NamespaceAnchor
    {
    }
}
