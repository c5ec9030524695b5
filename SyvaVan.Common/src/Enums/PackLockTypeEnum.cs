/*
 * Lock kinds, with Unlock as 0 and so the default.
 */
namespace SyvaVan.Common.Enums
{
    public enum PackLockTypeEnum
    {
        Unlock,
        Lock,
        AlertLock,
        AutoLock
    }
}
