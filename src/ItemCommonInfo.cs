using System;

namespace JALLEZA
{
    /// <summary>
    /// Common information of an item, from its row of the item data file
    /// </summary>
    public class ItemCommonInfo
    {
        /// <summary>CF value</summary>
        public UInt16 nCom;
        /// <summary>SBT (display format)</summary>
        public int Sbt;
        /// <summary>TBT</summary>
        public int Tbt;
        /// <summary>Minimum</summary>
        public short Min;
        /// <summary>Maximum</summary>
        public short Max;
        /// <summary>Default value</summary>
        public short Skc;

        /// <summary>
        /// Constructor
        /// </summary>
        public ItemCommonInfo(UInt16 nCom, int Sbt, int Tbt, short Min, short Max, short Skc)
        {
            this.nCom = nCom;
            this.Sbt = Sbt;
            this.Tbt = Tbt;
            this.Min = Min;
            this.Max = Max;
            this.Skc = Skc;
        }
    }
}
