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
        BudgetHolder = 4,

        // Members the client's screens of other versions name.
        CostCenter = 5,
        CostCentreLevel = 6,
        Custom1 = 7,
        Custom2 = 8,
        TransferLevel1 = 9,
        TransferLevel2 = 10
    }

}
