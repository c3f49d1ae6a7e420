// Stand-in for Cinemachine: virtual cameras, their pipeline components (transposers) and the brain (state only, cameras are not driven).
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
        public int m_Priority = 10;
        public Transform m_Follow;
        public Transform m_LookAt;

        public int Priority
        {
            get { return m_Priority; }
            set { m_Priority = value; }
        }

        public virtual Transform Follow
        {
            get { return m_Follow; }
            set { m_Follow = value; }
        }

        public virtual Transform LookAt
        {
            get { return m_LookAt; }
            set { m_LookAt = value; }
        }

        public string Name { get { return name; } }

        public void MoveToTopOfPrioritySubqueue()
        {
        }
    }

    /// <summary>Pipeline stage attached to a virtual camera (Body, Aim, Noise ...).</summary>
    public abstract class CinemachineComponentBase : MonoBehaviour
    {
        public CinemachineVirtualCameraBase VirtualCamera
        {
            get { return GetComponentInParent<CinemachineVirtualCameraBase>(); }
        }

        public Transform FollowTarget
        {
            get { CinemachineVirtualCameraBase vcam = VirtualCamera; return vcam != null ? vcam.Follow : null; }
        }

        public Transform LookAtTarget
        {
            get { CinemachineVirtualCameraBase vcam = VirtualCamera; return vcam != null ? vcam.LookAt : null; }
        }
    }

    [Serializable]
    public struct LensSettings
    {
        public float FieldOfView;
        public float OrthographicSize;
        public float NearClipPlane;
        public float FarClipPlane;
        public float Dutch;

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

        public T AddCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            T existing = GetCinemachineComponent<T>();
            return existing != null ? existing : gameObject.AddComponent<T>();
        }

        public void DestroyCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            T existing = GetCinemachineComponent<T>();
            if (existing != null)
            {
                Destroy(existing);
            }
        }
    }

    public class CinemachineTransposer : CinemachineComponentBase
    {
        public enum BindingMode
        {
            LockToTargetOnAssign = 0,
            LockToTargetWithWorldUp = 1,
            LockToTargetNoRoll = 2,
            LockToTarget = 3,
            WorldSpace = 4,
            SimpleFollowWithWorldUp = 5
        }

        public BindingMode m_BindingMode = BindingMode.LockToTargetWithWorldUp;
        public Vector3 m_FollowOffset = new Vector3(0f, 0f, -10f);
        public float m_XDamping = 1f;
        public float m_YDamping = 1f;
        public float m_ZDamping = 1f;
    }

    public class CinemachineOrbitalTransposer : CinemachineTransposer
    {
        public AxisState m_XAxis = new AxisState(-180f, 180f, true, false, 300f, 0.1f, 0.1f, "Mouse X", true);
    }

    /// <summary>Reports the live virtual camera: the enabled, active one with the highest priority.</summary>
    public class CinemachineBrain : MonoBehaviour
    {
        public Camera OutputCamera { get { return GetComponent<Camera>(); } }

        public CinemachineVirtualCameraBase ActiveVirtualCamera
        {
            get
            {
                CinemachineVirtualCameraBase best = null;
                foreach (CinemachineVirtualCameraBase vcam in FindObjectsOfType<CinemachineVirtualCameraBase>())
                {
                    if (vcam != null && vcam.isActiveAndEnabled && (best == null || vcam.Priority > best.Priority))
                    {
                        best = vcam;
                    }
                }
                return best;
            }
        }

        public bool IsBlending { get { return false; } }
    }
}
