namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Values are explicit. Preferred, alternative and procedure extra operations each occupy their
    /// own number range.
    /// </summary>
    public enum ConsultantPreferenceRequestTypeEnum
    {
        AddPreferred = 0,
        RemovePreferred = 1,
        EditPreferred = 2,
        AddAlternative = 3,
        RemoveAlternative = 4,
        AddProcedureExtra = 5,
        EditProcedureExtra = 6,
        RemoveProcedureExtra = 7
    }
}
