namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// The kind of record a patient id is matched against.
    /// </summary>
    public enum PatientIdMatchTypeEnum
    {
        Operator,
        TheatreProduct,
        Pack,

        // Members the client's screens of other versions name.
        ActivePack,
        Loan
    }
}
