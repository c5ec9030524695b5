namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Processing is 0, so an unset chamber type reads as processing.
    /// </summary>
    public enum WasherChamberTypeEnum
    {
        Processing = 0,
        Queue = 1,

        // Members the client's screens of other versions name.
        Cytology = 2,
        Garment = 3
    }
}
