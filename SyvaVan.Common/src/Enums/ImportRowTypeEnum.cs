namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Pack = 0 is what an unset row type holds.
    /// </summary>
    public enum ImportRowTypeEnum
    {
        Pack = 0,
        Stock = 1,
        Comment = 2,

        // Members the client's screens of other versions name.
        Content = 3,
        Filter = 4
    }
}
