// Stand-in for Warning of the ReportViewer control (Microsoft.Reporting.WinForms; a renderer is
// not rebuilt): a warning a render reports. The stand-in renders nothing, so it reports none.
namespace Microsoft.Reporting.WinForms
{
    public class Warning
    {
    }
}
