namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Exclude = 0, so an unset filter setting reads as Exclude.
    /// </summary>
    public enum FilterExclusionTypeEnum
    {
        Exclude = 0,
        Include = 1,
        Only = 2
    }
}
