// Stand-in for the Cinemachine package: CinemachineFreeLook, AxisState, CinemachineBrain.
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

        public AxisState(float minValue, float maxValue, bool wrap, float value)
        {
            m_MinValue = minValue;
            m_MaxValue = maxValue;
            m_Wrap = wrap;
            Value = value;
        }

        internal float Clamped()
        {
            if (m_MaxValue <= m_MinValue) return Value;
            if (!m_Wrap) return Mathf.Clamp(Value, m_MinValue, m_MaxValue);
            float range = m_MaxValue - m_MinValue;
            float v = (Value - m_MinValue) % range;
            return (v < 0 ? v + range : v) + m_MinValue;
        }
    }

    // Marks the camera that shows what the live virtual camera sees.
    public class CinemachineBrain : MonoBehaviour
    {
    }

    // A camera on three stacked rings (top, middle, bottom) around Follow, looking at LookAt.
    // m_YAxis picks the height between the rings (0 bottom, 0.5 middle, 1 top), m_XAxis the angle
    // around Follow, added to Follow's own yaw. After every LateUpdate of the frame the rig places
    // itself, and the brain's camera with it.
    public class CinemachineFreeLook : MonoBehaviour
    {
        [Serializable]
        public struct Orbit
        {
            public float m_Height;
            public float m_Radius;

            public Orbit(float height, float radius)
            {
                m_Height = height;
                m_Radius = radius;
            }
        }

        public Transform m_LookAt;
        public Transform m_Follow;
        public AxisState m_XAxis = new AxisState(-180f, 180f, true, 0f);
        public AxisState m_YAxis = new AxisState(0f, 1f, false, 0.5f);
        public Orbit[] m_Orbits = new Orbit[] { new Orbit(4.5f, 1.75f), new Orbit(2.5f, 3f), new Orbit(0.4f, 1.3f) };

        public Transform LookAt { get { return m_LookAt; } set { m_LookAt = value; } }
        public Transform Follow { get { return m_Follow; } set { m_Follow = value; } }

        void OnEnable()
        {
            EngineLoop.AfterLateUpdate -= Place;
            EngineLoop.AfterLateUpdate += Place;
        }

        void OnDisable()
        {
            EngineLoop.AfterLateUpdate -= Place;
        }

        void Place()
        {
            if (this == null || m_Follow == null || m_Orbits == null || m_Orbits.Length < 3) return;
            m_XAxis.Value = m_XAxis.Clamped();
            m_YAxis.Value = m_YAxis.Clamped();

            float y = m_YAxis.Value;
            Orbit from = y < 0.5f ? m_Orbits[2] : m_Orbits[1];
            Orbit to = y < 0.5f ? m_Orbits[1] : m_Orbits[0];
            float t = y < 0.5f ? y * 2f : (y - 0.5f) * 2f;
            float height = Mathf.Lerp(from.m_Height, to.m_Height, t);
            float radius = Mathf.Lerp(from.m_Radius, to.m_Radius, t);

            float heading = m_Follow.eulerAngles.y + m_XAxis.Value;
            Vector3 position = m_Follow.position + Quaternion.Euler(0f, heading, 0f) * new Vector3(0f, height, -radius);
            Vector3 target = m_LookAt != null ? m_LookAt.position : m_Follow.position;
            Vector3 forward = target - position;
            Quaternion rotation = forward.sqrMagnitude > 1e-8f ? Quaternion.LookRotation(forward) : Quaternion.Euler(0f, heading, 0f);

            transform.position = position;
            transform.rotation = rotation;

            Camera cam = Camera.main;
            if (cam != null && cam.GetComponent<CinemachineBrain>() != null)
            {
                cam.transform.position = position;
                cam.transform.rotation = rotation;
            }
        }
    }
}
