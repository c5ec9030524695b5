namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Internal = 0, so an unset loan type reads as Internal.
    /// </summary>
    public enum LoanTypeEnum
    {
        Internal = 0,
        External = 1,
        NonLoan = 2
    }
}
