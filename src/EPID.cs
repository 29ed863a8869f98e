namespace JALLEZA
{
    /// <summary>
    /// Device name of a unit
    /// </summary>
    public enum EPID
    {
    }
}
