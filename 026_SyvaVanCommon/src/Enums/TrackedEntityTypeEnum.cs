namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Entity type codes 0 to 13; IPackValidatorFactory.FailureReasons takes one of these together
    /// with a status.
    /// </summary>
    public enum TrackedEntityTypeEnum
    {
        Pack = 0,
        NvalneNixablePack = 1,
        Washer = 2,
        WasherCart = 3,
        WasherFailedLoad = 4,
        Autoclave = 5,
        AutoclaveTrolley = 6,
        AutoclaveFailedLoad = 7,
        StorageCabinet = 8,
        TransferPoint = 9,
        DespatchTrolley = 10,
        Theatre = 11,
        StockModuleHistory = 12,
        /// <summary>
        /// Last value is 13; append new types after it.
        /// </summary>
        Vehicle=13
    }
}
