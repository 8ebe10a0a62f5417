// Stand-in for the Umeng analytics SDK: Analytics (each call prints one line).
using System;

namespace Umeng
{
    /// <summary>
    /// Nothing is sent here, unlike the real Umeng SDK, which reports these calls natively.
    /// </summary>
    public static class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Console.WriteLine("[Umeng] start appKey=" + appKey + " channel=" + channelId);
        }

        public static void Event(string eventId)
        {
            Console.WriteLine("[Umeng] event " + eventId);
        }

        public static void Event(string eventId, string label)
        {
            Console.WriteLine("[Umeng] event " + eventId + " label=" + label);
        }

        public static void onPause()
        {
            Console.WriteLine("[Umeng] pause");
        }

        public static void onResume()
        {
            Console.WriteLine("[Umeng] resume");
        }

        public static void onKillProcess()
        {
            Console.WriteLine("[Umeng] kill process");
        }
    }
}
