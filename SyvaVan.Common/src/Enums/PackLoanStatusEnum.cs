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
        LoanedInExternal,

        // Members the client's screens of other versions name.
        Available,
        AvailableForLoan,
        BadgeStock,
        InHouse,
        NON_LOAN,
        None,
        On_Loan,
        OpenStock,
        Unavailable
    }
}
