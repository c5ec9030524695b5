namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Types of action
    /// </summary>
    public enum ActionTypeEnum
    {
        /// <summary>
        /// Values are explicit, so reordering members does not change them.
        /// </summary>
        Create = 0,
        Update = 1,
        Delete = 2,
        Deactivate = 3,
        Restore = 4,
        Login = 5,
        LoginFailure = 6,
        Miscellaneous = 7,

        // Members the client's screens of other versions name.
        Add = 8,
        CreateNew = 9,
        Edit = 10,
        Insert = 11,
        Remove = 12
    }
}
