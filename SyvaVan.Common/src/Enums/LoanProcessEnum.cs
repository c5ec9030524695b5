/*
 * Four loan processing modes, with Manual as the zero default.
 */
namespace SyvaVan.Common.Enums
{
    public enum LoanProcessEnum
    {
        Manual = 0,
        Fetch = 1,
        Automatic = 2,
        AutomaticDownloadOnly = 3
    }
}
