namespace SyvaVan.Common.Validation
{
    /// <summary>
    /// Basic is 0 and is the default level.
    /// </summary>
    public enum ValidationLevel
    {
        Basic = 0,
        Complex = 1
    }
}
