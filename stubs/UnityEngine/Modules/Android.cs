// Stand-in for UnityEngine (AndroidJNIModule): AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy, as a plain device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum AndroidJavaAccess { New, Call, CallStatic, Get, Set, GetStatic, SetStatic }

    // Behaviour plugged in for a Java class name: receives the access, the object (for statics the
    // AndroidJavaClass), the member ("<init>" for New) and the arguments; its result is returned
    // (null gives default(T)).
    public delegate object AndroidJavaHandler(AndroidJavaAccess access, AndroidJavaObject self, string member, object[] args);

    public class AndroidJavaObject : IDisposable
    {
        // Java class name of this object.
        public string HostClassName { get; }
        // Free slot for the state a registered handler keeps per object.
        public object HostData { get; set; }

        /// <summary>
        /// Unity looks the class up through JNI when the object is made and throws
        /// AndroidJavaException if it cannot be found; here any class name is accepted, and without
        /// a handler the construction is only logged.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) : this(className)
        {
            AndroidJavaClass.Dispatch(AndroidJavaAccess.New, this, "<init>", args ?? new object[0], typeof(void));
        }

        internal AndroidJavaObject(string className, bool dummy) : this(className) { }
        private AndroidJavaObject(string className) { HostClassName = className; }

        public void Call(string methodName, params object[] args) => Access<object>(AndroidJavaAccess.Call, methodName, args);
        public ReturnType Call<ReturnType>(string methodName, params object[] args) => Access<ReturnType>(AndroidJavaAccess.Call, methodName, args);
        public void CallStatic(string methodName, params object[] args) => Access<object>(AndroidJavaAccess.CallStatic, methodName, args);
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => Access<ReturnType>(AndroidJavaAccess.CallStatic, methodName, args);
        public FieldType Get<FieldType>(string fieldName) => Access<FieldType>(AndroidJavaAccess.Get, fieldName, new object[0]);
        public void Set<FieldType>(string fieldName, FieldType val) => Access<object>(AndroidJavaAccess.Set, fieldName, new object[] { val });
        public FieldType GetStatic<FieldType>(string fieldName) => Access<FieldType>(AndroidJavaAccess.GetStatic, fieldName, new object[0]);
        public void SetStatic<FieldType>(string fieldName, FieldType val) => Access<object>(AndroidJavaAccess.SetStatic, fieldName, new object[] { val });

        /// <summary>
        /// Unity returns the object's JNI reference here and the class's reference from
        /// GetRawClass; this stub returns IntPtr.Zero from both, so nothing can be passed on to
        /// AndroidJNI calls.
        /// </summary>
        public IntPtr GetRawObject() => IntPtr.Zero;
        public IntPtr GetRawClass() => IntPtr.Zero;
        /// <summary>
        /// Unity releases the Java reference here; in this stub Dispose does nothing, and the
        /// object can still be called afterwards.
        /// </summary>
        public void Dispose() { }

        T Access<T>(AndroidJavaAccess access, string member, object[] args)
        {
            object r = AndroidJavaClass.Dispatch(access, this, member, args ?? new object[0], typeof(T));
            return AndroidJavaClass.Convert<T>(r);
        }

        public override string ToString() => HostClassName;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly Dictionary<string, AndroidJavaHandler> handlers = new Dictionary<string, AndroidJavaHandler>();
        static AndroidJavaObject currentActivity;

        public AndroidJavaClass(string className) : base(className, false) { }

        // Plugs in behaviour for a Java class name; returns the handler it replaces (null if none),
        // so a handler can pass on what it does not handle.
        public static AndroidJavaHandler HostRegister(string className, AndroidJavaHandler handler)
        {
            handlers.TryGetValue(className, out var previous);
            handlers[className] = handler;
            return previous;
        }

        // The activity UnityPlayer.currentActivity gives, of class com.unity3d.player.UnityPlayerActivity.
        public static AndroidJavaObject HostCurrentActivity =>
            currentActivity ??= new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity", false);

        // Without a handler: UnityPlayer.currentActivity is the activity; anything else prints
        // "[Android] Class.member(args)" and gives default(T), except that a call expecting a Java
        // object gets a plain java.lang.Object, as a device would hand one back.
        internal static object Dispatch(AndroidJavaAccess access, AndroidJavaObject self, string member, object[] args, Type returnType)
        {
            if (handlers.TryGetValue(self.HostClassName, out var h)) return h(access, self, member, args);
            if (access == AndroidJavaAccess.GetStatic && member == "currentActivity" && self.HostClassName == "com.unity3d.player.UnityPlayer")
                return HostCurrentActivity;
            string text = access == AndroidJavaAccess.New
                ? "new " + self.HostClassName + "(" + Format(args) + ")"
                : self.HostClassName + "." + member + (access == AndroidJavaAccess.Get || access == AndroidJavaAccess.GetStatic ? "" : "(" + Format(args) + ")");
            Debug.Log("[Android] " + text);
            if (typeof(AndroidJavaClass).IsAssignableFrom(returnType)) return new AndroidJavaClass(self.HostClassName + "$" + member);
            if (typeof(AndroidJavaObject).IsAssignableFrom(returnType)) return new AndroidJavaObject("java.lang.Object", false);
            return null;
        }

        static string Format(object[] args) => string.Join(", ", args.Select(a =>
            a == null ? "null" :
            a is string s ? "\"" + s + "\"" :
            a is AndroidJavaProxy p ? p.javaInterface.HostClassName :
            System.Convert.ToString(a, CultureInfo.InvariantCulture)));

        internal static T Convert<T>(object r)
        {
            if (r == null) return default;
            if (r is T t) return t;
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target == typeof(string)) return (T)(object)r.ToString();
            if (r is IConvertible && (target.IsPrimitive || target.IsEnum))
                return (T)(target.IsEnum ? Enum.ToObject(target, r) : System.Convert.ChangeType(r, target, CultureInfo.InvariantCulture));
            return default;
        }
    }

    // A C# object standing for a Java interface. Whoever plays the Java side calls Invoke with a
    // method name, and the subclass's C# method of that name and argument count runs.
    public class AndroidJavaProxy
    {
        public readonly AndroidJavaClass javaInterface;

        public AndroidJavaProxy(string javaInterface) : this(new AndroidJavaClass(javaInterface)) { }
        public AndroidJavaProxy(AndroidJavaClass javaInterface) { this.javaInterface = javaInterface; }

        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            args ??= new object[0];
            foreach (var m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (m.Name != methodName || m.DeclaringType == typeof(AndroidJavaProxy) || m.DeclaringType == typeof(object)) continue;
                var ps = m.GetParameters();
                if (ps.Length != args.Length) continue;
                var call = new object[args.Length];
                bool ok = true;
                for (int i = 0; i < args.Length && ok; i++) ok = TryArg(args[i], ps[i].ParameterType, out call[i]);
                if (!ok) continue;
                try
                {
                    return m.Invoke(this, call) as AndroidJavaObject;
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            if (methodName == "toString" && args.Length == 0) return null;
            Debug.LogWarning("[Android] No such proxy method: " + GetType().Name + "." + methodName + " with " + args.Length + " argument(s)");
            return null;
        }

        public virtual AndroidJavaObject Invoke(string methodName, AndroidJavaObject[] javaArgs) => Invoke(methodName, javaArgs?.Cast<object>().ToArray());

        /// <summary>
        /// Unity compares the proxy's Java object with the given one by JNI identity; this stub
        /// always returns false, even for the proxy itself.
        /// </summary>
        public virtual bool equals(AndroidJavaObject obj) => false;
        public virtual int hashCode() => GetHashCode();
        public virtual string toString() => ToString() + " <c# proxy java object>";

        static bool TryArg(object a, Type p, out object value)
        {
            value = a;
            if (a == null) return !p.IsValueType || Nullable.GetUnderlyingType(p) != null;
            if (p.IsInstanceOfType(a)) return true;
            try
            {
                if (a is IConvertible && (p.IsPrimitive || p == typeof(string))) { value = System.Convert.ChangeType(a, p, CultureInfo.InvariantCulture); return true; }
                if (p.IsEnum && a is IConvertible) { value = Enum.ToObject(p, a); return true; }
            }
            catch (Exception) { }
            return false;
        }
    }

    public delegate void AndroidJavaRunnable();
}
