/*
 * Two concession processes: NonConformance is 0 and ItemAction is 1.
 */
namespace SyvaVan.Common.Enums
{
    public enum PackConcessionProcessEnum
    {
        NonConformance,
        ItemAction
    }
}
