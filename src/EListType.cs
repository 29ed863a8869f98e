namespace JALLEZA
{
    /// <summary>
    /// Kind of item list to read or write
    /// </summary>
    public enum EListType
    {
        /// <summary>All read items</summary>
        _AllRD,
        /// <summary>Items read online</summary>
        _OnlineRD,
        /// <summary>All write items</summary>
        _WRITEALL,
        /// <summary>One item</summary>
        _OneKmk,
        /// <summary>Input group</summary>
        _InputRD,
        /// <summary>Scaling high group</summary>
        _UpSclRD,
        /// <summary>Scaling low group</summary>
        _DnSclRD,
        /// <summary>Alarm 1 group</summary>
        _Alm1RD,
        /// <summary>Alarm 2 group</summary>
        _Alm2RD,
        /// <summary>Alarm 3 group</summary>
        _Alm3RD,
        /// <summary>Transmission output group</summary>
        _TransRD,
        /// <summary>Unit read</summary>
        _INTRD,
    }
}
