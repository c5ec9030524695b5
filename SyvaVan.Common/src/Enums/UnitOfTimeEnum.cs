/*
 * Two time units; zero is Months, so an unset value means months.
 */
namespace SyvaVan.Common.Enums
{
    public enum UnitOfTimeEnum
    {
        Months = 0,
        Days = 1
    }
}
