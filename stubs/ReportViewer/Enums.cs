// Stand-in for the ReportViewer control's enums (Microsoft.Reporting.WinForms; a renderer is not
// rebuilt), with the values the SyvaVan client sets.
namespace Microsoft.Reporting.WinForms
{
    /// <summary>
    /// Where a viewer's report is processed.
    /// </summary>
    public enum ProcessingMode
    {
        Local
    }

    /// <summary>
    /// How a viewer lays out its report.
    /// </summary>
    public enum DisplayMode
    {
        PrintLayout
    }

    /// <summary>
    /// How a viewer sizes its report pages.
    /// </summary>
    public enum ZoomMode
    {
        FullPage,
        PageWidth
    }
}
