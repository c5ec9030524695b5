namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// The action offered by a lock or unlock screen. View comes first, so it is the default when
    /// no option is set.
    /// </summary>
    public enum PackLockUnlockOptionEnum
    {
        View,
        Lock,
        Unlock,

        // Members the client's screens of other versions name.
        Normal,
        UnlockPack
    }
}
