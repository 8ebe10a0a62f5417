// Stand-in for the Android toast plugin: ToastHelper.
using System;

namespace ToastPlugin
{
    public static class ToastHelper
    {
        public static void ShowToast(string text, bool isLong = false)
        {
            Console.WriteLine("[Toast] " + text);
        }
    }
}
