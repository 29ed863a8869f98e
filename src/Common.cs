using System;

namespace JALLEZA
{
    /// <summary>
    /// Common functions
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// Key of a unit's item in the value stores
        /// </summary>
        /// <param name="nEqNo">Unit number</param>
        /// <param name="nCom">CF value</param>
        public static string GetDicKey(int nEqNo, UInt16 nCom)
        {
            return nEqNo + "_" + nCom;
        }
    }
}
