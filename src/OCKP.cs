namespace JALLEZA
{
    /// <summary>
    /// Constants of the controller
    /// </summary>
    public static class OCKP
    {
        /// <summary>
        /// Protocol codes
        /// </summary>
        public static class Protocol
        {
            /// <summary>The vendor's own protocol</summary>
            public const short Shinko = 0;
            /// <summary>Modbus ASCII</summary>
            public const short Modbus_ASCII = 2;
            /// <summary>Modbus RTU</summary>
            public const short Modbus_RTU = 3;
        }
    }
}
