namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// NotRequired is 0 and is the default; NTPUnknown is 4, the last value.
    /// </summary>
    public enum UltraSonicWashStatusEnum
    {
        NotRequired = 0,
        Outstanding = 1,
        Washed = 2,
        Overridden = 3,
        NTPUnknown = 4,

        // Members the client's screens of other versions name.
        ItemNotTracked = 5,
        NoEquipment = 6,
        None = 7,
        NotTracked = 8
    }

}
