namespace JALLEZA
{
    /// <summary>
    /// State word of a unit
    /// </summary>
    public class StateMgr
    {
        /// <summary>State as read</summary>
        public short IntData;
    }
}
