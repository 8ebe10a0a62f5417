// Stand-in helper for UnityEngine (CoreModule): number text for the value types' ToString.
using System;

namespace UnityEngine
{
    internal static class FloatFormat
    {
        // Like float.ToString, but a value that rounds to zero prints without a minus sign
        // ("0.00", not "-0.00"), as Unity's runtime prints it.
        public static string F(float v, string format, IFormatProvider provider)
        {
            string s = v.ToString(format, provider);
            if (s.Length > 1 && s[0] == '-')
            {
                bool allZero = true;
                for (int i = 1; i < s.Length && allZero; i++)
                    if (char.IsDigit(s[i]) && s[i] != '0') allZero = false;
                if (allZero) s = s.Substring(1);
            }
            return s;
        }
    }
}
