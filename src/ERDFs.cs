namespace JALLEZA
{
    /// <summary>
    /// Status of a unit
    /// </summary>
    public enum ERDFs
    {
    }
}
