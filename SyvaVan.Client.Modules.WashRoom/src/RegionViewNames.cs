namespace SyvaVan.Client.Modules.WashRoom
{
    /// <summary>
    /// Names under which the wash-room popups are exported and navigated to.
    /// </summary>
    public static class RegionViewNames
    {
        public const string ConfirmWasherCartView = "ConfirmWasherCartView";
        public const string WashAreaSetCheckingView = "WashAreaSetCheckingView";
    }
}
