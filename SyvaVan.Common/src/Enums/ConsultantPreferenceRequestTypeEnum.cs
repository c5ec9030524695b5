/*
 * Kinds of change request on a consultant preference, covering preferred packs, alternatives and
 * procedure extras; values are explicit, starting at AddPreferred = 0.
 */
namespace SyvaVan.Common.Enums
{
    public enum ConsultantPreferenceRequestTypeEnum
    {
        AddPreferred = 0,
        RemovePreferred = 1,
        EditPreferred = 2,
        AddAlternative = 3,
        RemoveAlternative = 4,
        AddProcedureExtra = 5,
        EditProcedureExtra = 6,
        RemoveProcedureExtra = 7,

        // Members the client's screens of other versions name.
        Add = 8,
        Alternative = 9,
        AlternativePack = 10,
        Edit = 11,
        New = 12,
        Preference = 13,
        PreferredPack = 14,
        Remove = 15
    }
}
