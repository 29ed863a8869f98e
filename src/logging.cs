namespace JALLEZA
{
    /// <summary>
    /// Data logging
    /// </summary>
    public class logging
    {
    }
}
