namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// New is 0 and is the default state of a work order.
    /// </summary>
    public enum WorkOrderStatusEnum
    {
        New = 0,
        Processed = 1,

        // Members the client's screens of other versions name.
        NotStarted = 2
    }
}
