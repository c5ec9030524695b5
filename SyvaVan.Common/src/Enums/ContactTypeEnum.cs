/*
 * Holds a single member, LoanSiteDefault, which is also the zero default.
 */
namespace SyvaVan.Common.Enums
{
    public enum ContactTypeEnum
    {
        LoanSiteDefault = 0
    }
}
