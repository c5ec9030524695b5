namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// The only member is SLA, at zero, so this enum's default value is SLA.
    /// </summary>
    public enum PackSystemPriorityEnum
    {
        SLA,

        // Members the client's screens of other versions name.
        None,
        ServiceLevel
    }
}
