using System;
using Microsoft.VisualBasic;

namespace JALLEZA
{
    /// <summary>
    /// String and conversion functions
    /// </summary>
    public static class API
    {
        /// <summary>
        /// One-char string of a byte value
        /// </summary>
        public static string ConvByteToString(byte bValue)
        {
            return ((char)bValue).ToString();
        }

        /// <summary>
        /// First n chars (all of a shorter string)
        /// </summary>
        public static string Left(string szText, int n)
        {
            return Strings.Left(szText, n);
        }

        /// <summary>
        /// Chars from the 1-based position nStart to the end
        /// </summary>
        public static string Mid(string szText, int nStart)
        {
            return Strings.Mid(szText, nStart);
        }

        /// <summary>
        /// Value of hex text
        /// </summary>
        public static int ConvHexToInt(string szHex)
        {
            return Convert.ToInt32(szHex, 16);
        }
    }
}
