/*
 * Three cloud file kinds, numbered 0 to 2.
 */
namespace SyvaVan.Common.Enums
{
    public enum CloudFileTypeEnum
    {
        SiteUpdateFile = 0,
        TrustedSiteFile = 1,
        PackDataFile = 2
    }
}
