// Stand-in for UnityEngine.Rendering.Universal (URP): UniversalAdditionalCameraData and the camera extension that finds it.
using System.Collections.Generic;

namespace UnityEngine.Rendering.Universal
{
    public enum CameraRenderType { Base = 0, Overlay = 1 }

    public class UniversalAdditionalCameraData : MonoBehaviour
    {
        [SerializeField] List<Camera> m_Cameras = new List<Camera>();

        public CameraRenderType renderType { get; set; } = CameraRenderType.Base;
        // Overlay cameras drawn after this base camera.
        public List<Camera> cameraStack => m_Cameras;
        public bool renderPostProcessing { get; set; }
        public bool renderShadows { get; set; } = true;
    }

    public static class CameraExtensions
    {
        // The camera's UniversalAdditionalCameraData, added if missing, as URP does.
        public static UniversalAdditionalCameraData GetUniversalAdditionalCameraData(this Camera camera)
        {
            var data = camera.gameObject.GetComponent<UniversalAdditionalCameraData>();
            return data != null ? data : camera.gameObject.AddComponent<UniversalAdditionalCameraData>();
        }
    }
}
