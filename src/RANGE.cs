namespace JALLEZA
{
    /// <summary>
    /// Display range of an item
    /// </summary>
    public struct RANGE
    {
        /// <summary>Upper limit</summary>
        public float Upper;
        /// <summary>Lower limit</summary>
        public float Lower;
        /// <summary>Decimal places</summary>
        public short Digit;
    }
}
