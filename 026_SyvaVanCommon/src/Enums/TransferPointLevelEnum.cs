namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// TransferPoint is 0 and is the default; the other levels follow with explicit numbers.
    /// </summary>
    public enum TransferPointLevelEnum
    {
        TransferPoint = 0,
        CostCentre = 1,
        Level1 = 2,
        Level2 = 3,
        BudgetHolder = 4
    }

}
