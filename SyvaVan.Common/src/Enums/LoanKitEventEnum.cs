/*
 * Loan kit order events, numbered 0 to 6, with OrderCreated as zero.
 */
namespace SyvaVan.Common.Enums
{
    public enum LoanKitEventEnum
    {
        OrderCreated = 0,
        DetailUpdated = 1,
        PackAdd = 2,
        PackApproved = 3,
        StatusChangeManual = 4,
        StatusChangeAutomatically = 5,
        Overdue = 6
    }
}
