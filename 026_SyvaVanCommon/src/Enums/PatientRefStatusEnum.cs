namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// How far a patient reference is known for a pack, running from NotKnown at zero up to
    /// RecordedInTheatre.
    /// </summary>
    public enum PatientRefStatusEnum
    {
        NotKnown,
        NotTrackable,
        NotRequired,
        NotRecorded,
        RecordedIDNotAvailable,
        Recorded,
        RecordedInTheatre
    }
}
