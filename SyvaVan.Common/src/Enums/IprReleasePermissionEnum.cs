namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Enum which maps to the CSSD widget database tables, indicating the user permissions to governing the release of stock from an IPR cycle
    /// </summary>
    public enum IprReleasePermissionEnum
    {
        /// <summary>
        /// User has no permission to run to release any IPR cycles
        /// </summary>
        None = 0,

        /// <summary>
        /// User can return failed cycles to their original storage locations without having to set a location to the stock within the cycle
        /// </summary>
        ReturnFail = 1,

        /// <summary>
        /// User can return passed cycles to their original storage locations without having to set a location to the stock within the cycle
        /// </summary>
        ReturnPass = 2,

        /// <summary>
        /// User can release engineering cycles and can assist in moving to storage locations
        /// </summary>
        ReleaseEngCycle = 3,

        /// <summary>
        /// User can release passed production cycles and can assist in moving to storage locations
        /// </summary>
        ReleasePass = 4,

        /// <summary>
        /// User can release failed production cycles and can assist in moving to storage locations
        /// </summary>
        ReleaseFail = 5,

        /// <summary>
        /// User can release non production cycles and can assist in moving to storage locations
        /// </summary>
        ReleaseNonProdCycle = 6,

        // Members the client's screens of other versions name.
        Autoclave = 7,
        AutoclaveAndWashers = 8,
        Fail = 9,
        Ok = 10,
        ReleaseAll = 11,
        ReturnAll = 12,
        ReturnOK = 13,
        ReturnPassed = 14,
        ReturnSafety = 15
    }
}
