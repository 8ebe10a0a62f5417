// Stand-in for the Tencent demo's Java UnionAdViewManager (com.qq.e.union.demo), plugged into the Android bridge: adds and removes ad views on the activity.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Tencent.GDT
{
    internal static class UnionAdViewManager
    {
        const string Name = "com.qq.e.union.demo.UnionAdViewManager";
        static AndroidJavaObject instance;
        // The views now on the activity's screen.
        static readonly List<AndroidJavaObject> shown = new List<AndroidJavaObject>();

        [ModuleInitializer]
        internal static void Install()
        {
            AndroidJavaClass.HostRegister(Name, (access, self, member, args) =>
            {
                if (access == AndroidJavaAccess.CallStatic && member == "getInstance") return instance ??= new AndroidJavaObject(Name, false);
                var view = args.Length > 1 ? args[1] as AndroidJavaObject : null;
                if (member == "showAdView" && view != null && !shown.Contains(view)) shown.Add(view);
                else if (member == "removeAdView" && !shown.Remove(view)) return null;
                Console.WriteLine("[GDT] " + member + " " + view + " (" + shown.Count + " on screen)");
                return null;
            });
        }
    }
}
