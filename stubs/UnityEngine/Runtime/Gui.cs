// Stand-in for UnityEngine (IMGUIModule and the asset cache): GUI buttons pressed by the host, Caching.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        static readonly HashSet<string> pressed = new HashSet<string>(), drawn = new HashSet<string>();
        // The host presses an immediate-mode button by its label; it reports true on the next OnGUI.
        public static void HostPress(string text) => pressed.Add(text);
        public static bool HostDrawn(string text) => drawn.Contains(text);
        public static bool Button(Rect position, string text) { drawn.Add(text); return pressed.Remove(text); }
    }

    public static class Caching
    {
        public static bool compressionEnabled { get; set; } = true;
    }
}
