namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Loan direction of a pack. NotLoaned is at zero, so it is the value when no loan has been
    /// recorded.
    /// </summary>
    public enum PackLoanStatusEnum
    {
        NotLoaned,
        LoanedInInternal,
        LoanedOut,
        LoanedInExternal
    }
}
