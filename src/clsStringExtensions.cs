/*
 * Extension methods turn a string into a number, returning zero rather than throwing when the text
 * is null or unparseable.
 */
using System;

namespace Sydanix
{
    public static class clsStringExtensions
    {
        public static Int32 toInt(this String s)
        {
            Int32 r;
            // TryParse sets r to zero on failure, so "abc" returns 0, the same as "0".
            Int32.TryParse(s, out r);
            return r;
        }
        public static Double toDouble(this String s)
        {
            Double r;
            Double.TryParse(s, out r);
            return r;
        }
        public static Single toFloat(this String s)
        {
            Single r;
            Single.TryParse(s, out r);
            return r;
        }
    }
}
