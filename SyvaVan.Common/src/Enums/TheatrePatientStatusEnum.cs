/*
 * Theatre patient states; an unset value defaults to Open, which is zero.
 */
namespace SyvaVan.Common.Enums
{
    public enum TheatrePatientStatusEnum
    {
        Open = 0,
        SignedOff = 1,
        Cancelled = 2
    }
}
