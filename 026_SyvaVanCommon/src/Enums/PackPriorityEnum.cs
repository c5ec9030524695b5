namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// The default is None, at zero. Temporary and Permanent tell apart how long a set priority
    /// lasts.
    /// </summary>
    public enum PackPriorityEnum
    {
        None,
        Temporary,
        Permanent
    }
}
