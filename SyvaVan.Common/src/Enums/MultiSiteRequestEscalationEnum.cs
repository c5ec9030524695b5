namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// How a multi-site warning is escalated, read from a TrolleyWarningDTO's EnumeratedValue.
    /// Forced is 0: the despatch screens hand a trolley warning its notifications only when
    /// its EnumeratedValue is 0, and the trolley warning screen then only notifies.
    /// </summary>
    public enum MultiSiteRequestEscalationEnum : long
    {
        Forced = 0
    }
}
