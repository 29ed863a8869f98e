namespace JALLEZA
{
    /// <summary>
    /// State of the read thread
    /// </summary>
    public enum EThreadState
    {
        /// <summary>Reading</summary>
        Processing,
        /// <summary>Ended early: a unit stopped answering</summary>
        Abort,
        /// <summary>Ended</summary>
        End,
    }
}
