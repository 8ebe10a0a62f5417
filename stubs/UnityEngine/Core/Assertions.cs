// Stand-in for UnityEngine (CoreModule): UnityEngine.Assertions.Assert and
// UnityEngine.Serialization.FormerlySerializedAs.
using System;
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage) { }
    }

    // A failed assertion logs an error (Unity's default when raiseExceptions is off).
    public static class Assert
    {
        public static bool raiseExceptions = false;

        static void Fail(string message, string userMessage)
        {
            if (raiseExceptions) throw new AssertionException(message, userMessage);
            Debug.LogAssertion(userMessage == null ? message : message + "\n" + userMessage);
        }

        /// <summary>
        /// Every Assert method here always runs. Unity marks these methods
        /// [Conditional("UNITY_ASSERTIONS")], so its compiler drops the calls from builds where
        /// that symbol is not defined, such as non-development player builds.
        /// </summary>
        public static void IsTrue(bool condition) => IsTrue(condition, null);
        public static void IsTrue(bool condition, string message)
        {
            if (!condition) Fail("Assertion failure. Value was False\nExpected: True", message);
        }
        public static void IsFalse(bool condition) => IsFalse(condition, null);
        public static void IsFalse(bool condition, string message)
        {
            if (condition) Fail("Assertion failure. Value was True\nExpected: False", message);
        }
        public static void IsNull<T>(T value) where T : class => IsNull(value, null);
        public static void IsNull<T>(T value, string message) where T : class
        {
            if (!IsNullValue(value)) Fail("Assertion failure. Value was not Null\nExpected: Null", message);
        }
        public static void IsNotNull<T>(T value) where T : class => IsNotNull(value, null);
        public static void IsNotNull<T>(T value, string message) where T : class
        {
            if (IsNullValue(value)) Fail("Assertion failure. Value was Null\nExpected: Value was not Null", message);
        }
        public static void AreEqual<T>(T expected, T actual) => AreEqual(expected, actual, null);
        public static void AreEqual<T>(T expected, T actual, string message)
        {
            if (!AreEqualValues(expected, actual))
                Fail("Assertion failure. Values are not equal.\nExpected: " + expected + " == " + actual, message);
        }
        public static void AreNotEqual<T>(T expected, T actual) => AreNotEqual(expected, actual, null);
        public static void AreNotEqual<T>(T expected, T actual, string message)
        {
            if (AreEqualValues(expected, actual))
                Fail("Assertion failure. Values are equal.\nExpected: " + expected + " != " + actual, message);
        }
        public static void AreApproximatelyEqual(float expected, float actual) => AreApproximatelyEqual(expected, actual, 0.00001f, null);
        public static void AreApproximatelyEqual(float expected, float actual, float tolerance) => AreApproximatelyEqual(expected, actual, tolerance, null);
        public static void AreApproximatelyEqual(float expected, float actual, float tolerance, string message)
        {
            if (Math.Abs(actual - expected) > tolerance)
                Fail("Assertion failure. Values are not close enough.\nExpected: " + expected + " == " + actual, message);
        }

        static bool IsNullValue(object value) => value is Object o ? o == null : value == null;
        static bool AreEqualValues<T>(T expected, T actual)
        {
            if (expected is Object a && actual is Object b) return a == b;
            return EqualityComparer<T>.Default.Equals(expected, actual);
        }
    }
}

namespace UnityEngine.Serialization
{
    // Lets a field be read from JSON under an old name.
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
        public string oldName { get; }
    }
}
