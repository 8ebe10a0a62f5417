// Stand-in for UnityEngine (CoreModule): Camera and Screen, with one plain projection used both ways.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        static int widthValue = 1080, heightValue = 1920;

        public static int width => widthValue;
        public static int height => heightValue;
        /// <summary>
        /// Unity reports the device's own dpi (0 when unknown); this stub always gives 440.
        /// </summary>
        public static float dpi => 440;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        /// <summary>
        /// Unity leaves out cutouts and system bars on devices that have them; here the safe area
        /// is always the whole screen.
        /// </summary>
        public static Rect safeArea => new Rect(0, 0, widthValue, heightValue);

        // The host sets the screen size with it, as a player does.
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            widthValue = Math.Max(1, width);
            heightValue = Math.Max(1, height);
            fullScreen = fullscreen;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    // A camera looks along its transform's forward. Screen pixels (0,0)..(Screen.width, Screen.height);
    // a screen point's z is the distance along forward. WorldToScreenPoint and ScreenToWorldPoint /
    // ScreenPointToRay are exact inverses of each other.
    public class Camera : Behaviour
    {
        static Camera cachedMain;

        static Camera() { EngineLoop.BeforeUpdate += () => cachedMain = null; }

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        /// <summary>
        /// Unity scales the pixel size by the camera's viewport rect; here pixelWidth, pixelHeight
        /// and aspect ignore rect and always use the full screen.
        /// </summary>
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)Screen.width / Screen.height;

        // The first enabled camera in an active object tagged "MainCamera", else one named "Main Camera".
        public static Camera main
        {
            get
            {
                if (IsMain(cachedMain)) return cachedMain;
                var all = allCameras;
                cachedMain = all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault(c => c.name == "Main Camera");
                return cachedMain;
            }
        }

        static bool IsMain(Camera c) => c != null && c.isActiveAndEnabled && (c.CompareTag("MainCamera") || c.name == "Main Camera");

        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray();
        public static int allCamerasCount => allCameras.Length;

        // Half the view's extent at distance 1 (perspective) or its half extent (orthographic).
        Vector2 HalfExtent()
        {
            if (orthographic) return new Vector2(orthographicSize * aspect, orthographicSize);
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 e = HalfExtent();
            float scale = 1;
            if (!orthographic) scale = Math.Abs(c.z) < 1e-6f ? 1e-6f * Math.Sign(c.z == 0 ? 1 : c.z) : c.z;
            return new Vector3((c.x / (e.x * scale) + 1) * 0.5f, (c.y / (e.y * scale) + 1) * 0.5f, c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 e = HalfExtent();
            float scale = orthographic ? 1 : position.z;
            var c = new Vector3((position.x * 2 - 1) * e.x * scale, (position.y * 2 - 1) * e.y * scale, position.z);
            return transform.position + transform.rotation * c;
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector2 e = HalfExtent();
            float nx = position.x * 2 - 1, ny = position.y * 2 - 1;
            if (orthographic)
                return new Ray(transform.position + transform.rotation * new Vector3(nx * e.x, ny * e.y, nearClipPlane), transform.rotation * Vector3.forward);
            var dir = new Vector3(nx * e.x, ny * e.y, 1);
            return new Ray(transform.position + transform.rotation * (dir * nearClipPlane), transform.rotation * dir);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);

        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
        public Ray ScreenPointToRay(Vector3 pos) => ViewportPointToRay(ScreenToViewportPoint(pos));
    }
}
