/*
 * Two media areas: General is zero and NonConformance is one.
 */
namespace SyvaVan.Common.Enums
{
    public enum MediaFunctionAreaEnum
    {
        General = 0,
        NonConformance = 1
    }
}
