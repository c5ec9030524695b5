using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Reply returning the data printed on a soft pack label.
    /// </summary>
    public sealed class SoftPackLabelResponse : EntityResponse<SoftPackLabelDTO>
    {
    }
}
