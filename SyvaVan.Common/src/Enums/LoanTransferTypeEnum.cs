/*
 * Three loan transfer kinds numbered 0 to 2, Loan being default.
 */
namespace SyvaVan.Common.Enums
{
    public enum LoanTransferTypeEnum
    {
        Loan = 0,
        TransferOwner = 1,
        DataExtract = 2
    }
}
