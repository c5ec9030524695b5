/*
 * Validation levels with explicit numbers. Basic is zero and so the default, while None is 11, so
 * an unset value means Basic, not None.
 */
namespace SyvaVan.Common.Validation
{
    public enum ValidationLevel
    {
        Basic = 0,
        Complex = 1,

        // Members the client's screens of other versions name.
        All = 2,
        ClientSide = 3,
        Create = 4,
        Default = 5,
        Error = 6,
        Global = 7,
        Header = 8,
        Light = 9,
        Mandatory = 10,
        None = 11,
        NotNull = 12,
        Save = 13,
        SaveOnly = 14,
        Soft = 15,
        Standard = 16,
        Structural = 17,
        System = 18
    }
}
