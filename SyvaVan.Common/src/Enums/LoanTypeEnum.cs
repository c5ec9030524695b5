namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Internal = 0, so an unset loan type reads as Internal.
    /// </summary>
    public enum LoanTypeEnum
    {
        Internal = 0,
        External = 1,
        NonLoan = 2,

        // Members the client's screens of other versions name.
        LoanKit = 3,
        NonLoanPack = 4,
        Product = 5,
        ThirdParty = 6,
        ThirdPartyLoanPack = 7
    }
}
