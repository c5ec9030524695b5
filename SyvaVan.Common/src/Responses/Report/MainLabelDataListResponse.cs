using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Unpaged list of the data printed on the main labels of several packs.
    /// </summary>
    public sealed class MainLabelDataListResponse : EntityListResponse<MainLabelDataSourceDTO>
    {
    }
}
