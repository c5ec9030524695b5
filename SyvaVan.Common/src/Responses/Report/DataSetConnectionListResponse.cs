using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Unpaged list of the data set connections as lookup items.
    /// </summary>
    public sealed class DataSetConnectionListResponse : EntityListResponse<ForeignKeyItem>
    {
    }
}
