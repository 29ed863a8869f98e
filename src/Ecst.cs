namespace JALLEZA
{
    /// <summary>
    /// Communication result of a reply
    /// </summary>
    public enum Ecst
    {
        /// <summary>Normal reply</summary>
        _OK,
        /// <summary>Reply of an unknown layout</summary>
        _NG,
        /// <summary>No response</summary>
        _NonRespon,
        /// <summary>Command not known to the unit</summary>
        _NonCmd,
        /// <summary>Item not held by the unit</summary>
        _NonItem,
        /// <summary>Value out of range</summary>
        _OutRange,
        /// <summary>Unit under auto-tuning</summary>
        _ATStat,
        /// <summary>Unit under key operation</summary>
        _KeyStat,
    }
}
