using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Reply returning the data printed on the main label of a pack.
    /// </summary>
    public sealed class MainLabelDataResponse : EntityResponse<MainLabelDataSourceDTO>
    {
    }
}
