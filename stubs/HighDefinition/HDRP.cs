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

        public void SetEnabled(FrameSettingsField field, bool value)
        {
            if (field != FrameSettingsField.None)
            {
                bitDatas[(uint)field] = value;
            }
        }
    }

    public class HDAdditionalCameraData : MonoBehaviour
    {
        public bool customRenderingSettings;
        public FrameSettings renderingPathCustomFrameSettings;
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
        public int shadowMapRenderRequests;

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
    }

    public sealed class Bloom : VolumeComponentWithQuality
    {
    }

    public sealed class DepthOfField : VolumeComponentWithQuality
    {
    }

    public sealed class MotionBlur : VolumeComponentWithQuality
    {
    }

    public sealed class AmbientOcclusion : VolumeComponentWithQuality
    {
    }
}
