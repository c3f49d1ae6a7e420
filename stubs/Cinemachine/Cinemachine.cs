// Stand-in for Cinemachine: virtual cameras and their pipeline components (transposers) (state only, cameras are not driven).
using System;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public struct AxisState
    {
        public float Value;
        public float m_MinValue;
        public float m_MaxValue;
        public bool m_Wrap;
        public float m_MaxSpeed;
        public float m_AccelTime;
        public float m_DecelTime;
        public string m_InputAxisName;
        public float m_InputAxisValue;
        public bool m_InvertInput;

        /// <summary>
        /// This stub ignores the rangeLocked argument. Cinemachine's constructor keeps it and uses
        /// it to lock the value to its range.
        /// </summary>
        public AxisState(float minValue, float maxValue, bool wrap, bool rangeLocked, float maxSpeed, float accelTime, float decelTime, string name, bool invert)
        {
            Value = 0f;
            m_MinValue = minValue;
            m_MaxValue = maxValue;
            m_Wrap = wrap;
            m_MaxSpeed = maxSpeed;
            m_AccelTime = accelTime;
            m_DecelTime = decelTime;
            m_InputAxisName = name;
            m_InputAxisValue = 0f;
            m_InvertInput = invert;
        }
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
    }

    /// <summary>Pipeline stage attached to a virtual camera (Body, Aim, Noise ...).</summary>
    public abstract class CinemachineComponentBase : MonoBehaviour
    {
    }

    [Serializable]
    public struct LensSettings
    {
        public float FieldOfView;
        public float OrthographicSize;
        public float NearClipPlane;
        public float FarClipPlane;

        public static LensSettings Default
        {
            get { return new LensSettings { FieldOfView = 40f, OrthographicSize = 10f, NearClipPlane = 0.1f, FarClipPlane = 5000f }; }
        }
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public LensSettings m_Lens = LensSettings.Default;

        /// <summary>The pipeline stage of type T on this camera or its pipeline child, or null.</summary>
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            return GetComponentInChildren<T>(true);
        }
    }

    public class CinemachineTransposer : CinemachineComponentBase
    {
        public Vector3 m_FollowOffset = new Vector3(0f, 0f, -10f);
    }

    public class CinemachineOrbitalTransposer : CinemachineTransposer
    {
        public AxisState m_XAxis = new AxisState(-180f, 180f, true, false, 300f, 0.1f, 0.1f, "Mouse X", true);
    }
}
