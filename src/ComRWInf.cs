using System;

namespace JALLEZA
{
    /// <summary>
    /// Item to read or write
    /// </summary>
    public struct ComRWInf
    {
        /// <summary>CF value</summary>
        public UInt16 nCom;
        /// <summary>Block number 0 - 31 (hundreds digit of the CF value)</summary>
        public UInt16 hundredsDigit;
        /// <summary>Number of further consecutive items (0: the one item)</summary>
        public UInt16 DataNo;
    }
}
