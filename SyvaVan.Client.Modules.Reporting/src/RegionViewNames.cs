namespace SyvaVan.Client.Modules.Reporting
{
    /// <summary>
    /// Names under which report filter popups are exported and navigated to.
    /// </summary>
    public static class RegionViewNames
    {
        public const string PackLockHistoryReportFilterView = "PackLockHistoryReportFilterView";
        public const string OperatorProductionReportFilterView = "OperatorProductionReportFilterView";
    }
}
