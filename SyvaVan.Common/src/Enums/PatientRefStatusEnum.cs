/*
 * Patient reference recording states, numbered from zero: NotKnown is 0 and the default,
 * RecordedInTheatre is 6 and NotUsedOnPatient is 7, and any insertion shifts later values.
 */
namespace SyvaVan.Common.Enums
{
    public enum PatientRefStatusEnum
    {
        NotKnown,
        NotTrackable,
        NotRequired,
        NotRecorded,
        RecordedIDNotAvailable,
        Recorded,
        RecordedInTheatre,

        // Members the client's screens of other versions name.
        NotUsedOnPatient,
        NvalneNixableItem,
        NvalneNixablePack,
        PatientIDNotAvailable,
        PatientRef,
        PatientRefTheatre
    }
}
