namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Alert categories raised against a pack. The non-conformance members pair an area with a
    /// destination, Theatre or Transfers with the wash area or IAP.
    /// </summary>
    public enum PackAlertTypeEnum
    {
        NonConformTheatreWashArea,
        NonConformTheatreIAP,
        NonConformTransfersWashArea,
        NonConformTransfersIAP,
        RatingSpecialist,
        RatingPost1997,
        LimitedUse,
        Implant,

        // Members the client's screens of other versions name.
        Caution,
        Information,
        Normal,
        Warning,
    }
}
