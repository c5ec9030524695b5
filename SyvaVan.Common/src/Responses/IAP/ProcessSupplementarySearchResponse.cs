using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Responses.IAP
{
    /// <summary>
    /// Search result whose rows are NvalneNixablePackHeaderDTO, though the type name says
    /// supplementary.
    /// </summary>
    public sealed class ProcessSupplementarySearchResponse : SearchEntityResponse<NvalneNixablePackHeaderDTO>
    {
    }
}
