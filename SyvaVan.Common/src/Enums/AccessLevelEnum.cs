/*
 * Three access levels stored as integers, with All as the zero default.
 */
namespace SyvaVan.Common.Enums
{
    public enum AccessLevelEnum
    {
        All = 0,
        Admin = 1,
        Update = 2
    }
}
