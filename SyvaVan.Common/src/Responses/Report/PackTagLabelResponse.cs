using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Unpaged list of the data printed on the tray tags of several packs.
    /// </summary>
    public sealed class PackTagLabelResponse : EntityListResponse<PackTagLabelDTO>
    {
    }
}
