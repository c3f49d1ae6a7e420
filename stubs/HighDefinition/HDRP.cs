// Stand-in for UnityEngine.Rendering.HighDefinition: camera/light extra data, frame settings, HDRP asset and volume components (state only).
using System;
using UnityEngine;

namespace UnityEngine.Rendering.HighDefinition
{
    public class HDRenderPipelineAsset : RenderPipelineAsset
    {
    }

    public enum FrameSettingsField
    {
        None = -1,
        ShadowMaps = 20,
        MotionVectors = 10,
        Volumetrics = 28,
        DepthOfField = 81,
        MotionBlur = 82,
        Bloom = 84,
        Postprocess = 15,
        SSAO = 24,
        AntiAliasing = 86
    }

    /// <summary>Enabled frame features; a value type, so a changed copy must be assigned back.</summary>
    [Serializable]
    public struct FrameSettings
    {
        public BitArray128 bitDatas;
        /// <summary>Which quality level's LOD bias the camera takes.</summary>
        public int lodBiasQualityLevel;

        public bool IsEnabled(FrameSettingsField field)
        {
            return field != FrameSettingsField.None && bitDatas[(uint)field];
        }

        public void SetEnabled(FrameSettingsField field, bool value)
        {
            if (field != FrameSettingsField.None)
            {
                bitDatas[(uint)field] = value;
            }
        }
    }

    [Serializable]
    public struct FrameSettingsOverrideMask
    {
        public BitArray128 mask;
    }

    public class HDAdditionalCameraData : MonoBehaviour
    {
        public enum AntialiasingMode
        {
            None,
            FastApproximateAntialiasing,
            TemporalAntialiasing,
            SubpixelMorphologicalAntiAliasing
        }

        public bool customRenderingSettings;
        public FrameSettings renderingPathCustomFrameSettings;
        public FrameSettingsOverrideMask renderingPathCustomFrameSettingsOverrideMask;
        public AntialiasingMode antialiasing = AntialiasingMode.None;
    }

    public class HDAdditionalLightData : MonoBehaviour
    {
        public float intensity = 1f;
        public float range = 10f;
        public Color color = Color.white;
        public Texture cookie;
        public float spotAngle = 30f;
        /// <summary>Inner angle as a percentage of the outer angle.</summary>
        public float innerSpotPercent = 0f;
        public bool shadowsEnabled = true;
        public int shadowResolutionLevel;
        public bool affectsVolumetric = true;
        public float volumetricDimmer = 1f;
        public int shadowMapRenderRequests;

        public void SetIntensity(float intensity)
        {
            this.intensity = intensity;
        }

        public void SetRange(float range)
        {
            this.range = range;
        }

        public void SetColor(Color color)
        {
            this.color = color;
        }

        public void SetCookie(Texture cookie)
        {
            this.cookie = cookie;
        }

        /// <summary>Outer angle in degrees and the inner angle as a percentage of it.</summary>
        public void SetSpotAngle(float angle, float innerSpotPercent = 0f)
        {
            spotAngle = angle;
            this.innerSpotPercent = innerSpotPercent;
        }

        public void EnableShadows(bool enabled)
        {
            shadowsEnabled = enabled;
        }

        public void SetShadowResolutionLevel(int level)
        {
            shadowResolutionLevel = level;
        }

        /// <summary>Copies the values held here onto the Light on the same object.</summary>
        public void UpdateAllLightValues()
        {
            Light light = GetComponent<Light>();
            if (light != null)
            {
                light.intensity = intensity;
                light.range = range;
                light.color = color;
                light.cookie = cookie;
                light.spotAngle = spotAngle;
                light.innerSpotAngle = spotAngle * innerSpotPercent / 100f;
            }
        }

        /// <summary>Nothing renders; the request is only counted.</summary>
        public void RequestShadowMapRendering()
        {
            shadowMapRenderRequests++;
        }
    }

    [Serializable]
    public sealed class ScalableSettingLevelParameter : IntParameter
    {
        public ScalableSettingLevelParameter(int level, bool useOverride, bool overrideState = false) : base(level, overrideState)
        {
        }
    }

    public abstract class VolumeComponentWithQuality : VolumeComponent
    {
        public ScalableSettingLevelParameter quality = new ScalableSettingLevelParameter(1, false);
    }

    public sealed class Fog : VolumeComponentWithQuality
    {
        public BoolParameter enabled = new BoolParameter(false);
        public MinFloatParameter meanFreePath = new MinFloatParameter(400f, 1f);
        public BoolParameter enableVolumetricFog = new BoolParameter(false);
        public ColorParameter albedo = new ColorParameter(Color.white);
    }

    public sealed class Bloom : VolumeComponentWithQuality
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
        public ClampedFloatParameter scatter = new ClampedFloatParameter(0.7f, 0f, 1f);
        public ColorParameter tint = new ColorParameter(Color.white);
    }

    public enum DepthOfFieldMode
    {
        Off,
        UsePhysicalCamera,
        Manual
    }

    [Serializable]
    public sealed class DepthOfFieldModeParameter : VolumeParameter<DepthOfFieldMode>
    {
        public DepthOfFieldModeParameter(DepthOfFieldMode value, bool overrideState = false) : base(value, overrideState) { }
    }

    public sealed class DepthOfField : VolumeComponentWithQuality
    {
        public DepthOfFieldModeParameter focusMode = new DepthOfFieldModeParameter(DepthOfFieldMode.Off);
        public MinFloatParameter focusDistance = new MinFloatParameter(10f, 0.1f);
        public MinFloatParameter nearFocusStart = new MinFloatParameter(0f, 0f);
        public MinFloatParameter nearFocusEnd = new MinFloatParameter(4f, 0f);
        public MinFloatParameter farFocusStart = new MinFloatParameter(10f, 0f);
        public MinFloatParameter farFocusEnd = new MinFloatParameter(20f, 0f);
    }

    public sealed class MotionBlur : VolumeComponentWithQuality
    {
        public MinFloatParameter intensity = new MinFloatParameter(0f, 0f);
    }

    public sealed class AmbientOcclusion : VolumeComponentWithQuality
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 4f);
        public ClampedFloatParameter radius = new ClampedFloatParameter(2f, 0.25f, 5f);
    }
}
