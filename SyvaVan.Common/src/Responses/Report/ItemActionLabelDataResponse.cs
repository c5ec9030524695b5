using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Reply returning the data printed on an item action label.
    /// </summary>
    public sealed class ItemActionLabelDataResponse : EntityResponse<ItemActionLabelDTO>
    {
    }
}
