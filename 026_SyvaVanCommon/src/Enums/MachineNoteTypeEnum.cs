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
        StorageCabinetNote = 4
    }
}
