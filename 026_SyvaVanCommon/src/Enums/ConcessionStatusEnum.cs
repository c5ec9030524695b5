namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// None = 0, so an unset concession status reads as None.
    /// </summary>
    public enum ConcessionStatusEnum
    {
        None = 0,
        Active = 1,
        Expired = 2
    }
}
