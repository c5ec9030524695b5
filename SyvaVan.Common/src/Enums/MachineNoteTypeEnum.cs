namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// WasherNote = 0 is what an unset note type holds.
    /// </summary>
    public enum MachineNoteTypeEnum
    {
        WasherNote = 0,
        WasherFailureNote = 1,
        AutoclaveNote = 2,
        AutoclaveFailureNote = 3,
        StorageCabinetNote = 4,

        // Members the client's screens of other versions name.
        Autoclave = 5,
        AutoclaveFailure = 6,
        StorageCabinet = 7,
        Washer = 8,
        WasherFailure = 9
    }
}
